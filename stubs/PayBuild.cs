// Stand-in for PayBuild (the app store's payment front door): nothing is ever paid unless a test says so.
using System;

namespace PayBuild
{
    public class PayBuildPayManage
    {
        public static PayBuildPayManage Instance { get; } = new PayBuildPayManage();

        private string answer;

        // Answers at once: "Fail" (nothing paid), or what a test set with AnswerForTests.
        public void Pay(int jewelDataId, Action<string> callback)
        {
            callback?.Invoke(answer ?? "Fail");
        }

        // Only tests call this: every later Pay answers `answer` (e.g. "Success"); null goes back to "Fail".
        public void AnswerForTests(string answer)
        {
            this.answer = answer;
        }
    }
}
