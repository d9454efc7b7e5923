/*
 * Asset listing game stages, each with a weapon index, anarchy level, bank flag and miniboss
 * count; Stage.ToString writes all four as name=value pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace RenleTra
{
    public class StagesData : ScriptableObject
    {
        [Serializable]
        public class Stage
        {
            public int weaponIndex;
            public int anarchyLevel;
            public bool nearBank;
            public int minibossCount;

            public override string ToString()
            {
                // e.g. weaponIndex=2, anarchyLevel=1, nearBank=True, minibossCount=0.
                return string.Format("weaponIndex={0}, anarchyLevel={1}, nearBank={2}, minibossCount={3}",
                    weaponIndex,
                    anarchyLevel,
                    nearBank,
                    minibossCount);
            }
        };

        public List<Stage> stages;
    }
}
