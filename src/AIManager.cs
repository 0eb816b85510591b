/*
 * Sets up and drives the AI racers as one group. Each child of this object carries a
 * SplineFollower, and that follower's first child holds the AIController. StartGame takes the road
 * spline from RoadController, then InitializeAIs binds every follower to it, staggers their start
 * points, and fills aIControllers and NpcNameList in child order. That shared order matters,
 * because GameController reads aIControllers to fill its followers array and looks names up by the
 * same index. Run, StopAI, the two reset methods and Recycle act on every controller in the list,
 * so InitializeAIs must run before any of them.
 */
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;

public class AIManager : MonoBehaviour
{
    [Header(" AI Management ")]
    double initialPercent = 0.7f / 100;
    double percentStep = 0.2f / 100;

    public Color[] aiNamesColors;

    [Header("游戏过程中NPC的名字")]
    [SerializeField]
    public List<string> NpcNameList;

    public SplineComputer splineComputer;

    public List<AIController> aIControllers;

    public static AIManager Instance;
    private void Awake()
    {
        Instance = this;
    }
    public void StartGame()
    {
        splineComputer = RoadController.Instance.GetSplineComputer();
        InitializeAIs();
    }

    public void InitializeAIs()
    {
        NpcNameList.Clear();
        aIControllers.Clear();

        // One name is requested per child. The loop below indexes this list by child index, so it
        // needs at least childCount entries.
        NpcNameList = SingletonBase<PlayerNameData>.Instance.getNameList(transform.childCount);

        for(int i = 0; i < transform.childCount; i++)
        {
            SplineFollower splineFollower = transform.GetChild(i).GetComponent<SplineFollower>();
            splineFollower.computer = splineComputer;
            splineFollower.SetPercent(initialPercent + i * percentStep);



            // The AIController sits on the follower's first child. GameController finds the
            // follower again through this object's parent.
            AIController aiController  = splineFollower.transform.GetChild(0).GetComponent<AIController>();
            aIControllers.Add(aiController);
            aiController.SetModels();

            aiController.normalSpeed = Random.Range(10, 11);
            aiController.propQuickSpeed = 20f;
            aiController.propSlowSpeed = 8f;

            aiController.nameText.text = NpcNameList[i];
            //设置npc rotationOffset;
            float offsetZ = Random.Range(-50, 50);
            // rotationOffset is a Vector3 value, so it is copied out, changed and assigned back;
            // changing the local copy alone would have no effect.
            Vector3 rotationOffset = aiController.follower.motion.rotationOffset;
            rotationOffset.z = offsetZ;
            aiController.follower.motion.rotationOffset = rotationOffset;
        }    
    }
    public void Run()
    {
        for(int i = 0; i < aIControllers.Count; i++)
        {
            aIControllers[i].StartGame();
        }
    }
    /// <summary>
    /// AiLogic.Update returns early while canFollow is false, so this also halts the catch-up
    /// logic.
    /// </summary>
    public void StopAI()
    {
        for (int i = 0; i < aIControllers.Count; i++)
        {
            aIControllers[i].canFollow  = false;
        }
    }

    /// <summary>
    /// 翻车时，AI重置
    /// </summary>
    public void ReSetAI()
    {
        for (int i = 0; i < aIControllers.Count; i++)
        {
            // Only AIs that are still following are moved; stopped ones keep their place.
            if (aIControllers[i].canFollow)
            {

                float currentPercent = (float)PlayerController.Instance.playerFollower.result.percent;
                // Each AI is placed within 0.01 of the player's percent on either side; for
                // example, a player at 0.50 gives 0.49 to 0.51. Following is switched off before
                // StartGame restarts the AI.
                aIControllers[i].SetPercent(Random.Range(currentPercent - 0.01f, currentPercent + 0.01f));
                aIControllers[i].canFollow = false;
                aIControllers[i].follower.autoFollow = false;
                aIControllers[i].StartGame();

            }
        }
    }

    /// <summary>
    /// 翻车时，AI重置
    /// </summary>
    public void ReSetAIInBack()
    {
       // StopAI clears canFollow for all AIs and the loop sets it back for all, so unlike ReSetAI,
       // every AI is moved.
       StopAI();
        float currentPercent = (float)PlayerController.Instance.playerFollower.result.percent;
        for (int i = 0; i < aIControllers.Count; i++)
        {

            // The AI always lands behind the player: at 0.50 the range is 0.49 to 0.498. Following
            // resumes directly, without calling StartGame.
            aIControllers[i].SetPercent(Random.Range(currentPercent - 0.01f, currentPercent - 0.002f));
            aIControllers[i].canFollow = true;
            aIControllers[i].follower.autoFollow = true;

        }



    }
    /// <summary>
    /// GameController.Recycle calls this; each controller handles its own cleanup.
    /// </summary>
    public void Recycle()
    {
        for (int i = 0; i < aIControllers.Count; i++)
        {
            aIControllers[i].Recycle();
        }
    }
}
