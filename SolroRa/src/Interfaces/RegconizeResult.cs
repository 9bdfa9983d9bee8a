/*
 * Mutable holder for a recognition outcome: a count, a question list, JSON text and a success
 * flag, all starting empty, zero or false.
 */
using System.Collections.Generic;

namespace SolroRa.Interfaces
{
    public class RegconizeResult
    {
        public int QuestionCount;
        public List<Question> Questions;
        public string QuestionJson;
        public bool RegconizeSucc;
        public RegconizeResult()
        {
            this.QuestionCount = 0;
            this.QuestionJson = string.Empty;
            this.Questions = new List<Question>();
            this.RegconizeSucc = false;
        }

        /// <summary>
        /// Only the flag changes here; QuestionCount is never synced with Questions.Count.
        /// </summary>
        public void SetResult(bool result)
        {
            this.RegconizeSucc = result;
        }
    }
}
