using System.Collections.Generic;

namespace SolrotixUtils
{
    /// <summary>
    /// Random picks on top of UnityEngine.Random, so a seed set with Random.InitState applies.
    /// </summary>
    public class MyRandom : Singleton<MyRandom>
    {
        /// <summary>
        /// One element of the list, each equally likely. An empty list throws.
        /// </summary>
        public int GetListRandom(List<int> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
