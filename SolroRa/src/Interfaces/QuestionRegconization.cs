/*
 * Holds question ID strings together with one RegconizeResult.
 */
using System.Collections.Generic;

namespace SolroRa.Interfaces
{
    public class QuestionRegconization
    {
        /// <summary>
        /// Starts as an empty list for each new instance.
        /// </summary>
        public List<string> QuestionIds = new List<string>();
        public RegconizeResult regconizeResult;
    }
}
