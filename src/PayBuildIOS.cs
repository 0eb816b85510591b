/*
 * Stands in as the iOS purchase singleton. Product IDs passed to GetProductIdFromIOS accumulate in
 * productInfo, IsBuyAvailable reports false, and Buy, Restore, the product-info coroutine and the
 * toast method accept their arguments without acting on them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class PayBuildIOS : MonoSingletonBase<PayBuildIOS> {
    private bool fristInit = false;

    private bool isRetryGetProduct = false;


    //1-->Init 获取所有的内购productId [productId1,productId2...]
    public void GetProductIdFromIOS(string product)
    {
        // IDs are appended in call order and duplicates are kept, since productInfo is a List,
        // unlike the HashSet productIdArray.
        productInfo.Add(product);
    }


    public override void Init(){
        print("PayBuildIOS Init");
    }

    
    public Boolean IsBuyAvailable() {
        return false;
    }

    public void Buy(string productId, string gameObjName, string callbackMethodName, string productCost)
    {
    }


    public void Restore(string productId, string gameObjName, string callbackMethodName, string productCost)
    {
    }


    /// <summary>
    /// Yields once and then ends, so a coroutine started on it finishes after one frame.
    /// </summary>
    IEnumerator TryGetProductInfo(string productId,  string gameObjName,  string callbackMethodName, string productCost) {
        yield return null;
    }


    //弹提示框
    public void ShowIOSToast(string title, string message) {
    }


    //获取所有的产品ID，是初始化的时候用的
    public List<string> productInfo = new List<string>();

    //全产品ID数组
    static  HashSet<string> productIdArray = new HashSet<string>();
}
