/*
 * Collects a check's output as a list of ids plus three named groups of string variables: desc,
 * aff and rec. Callers fill the groups through AddVar and read them back through the group
 * properties or ToString.
 */
using System;
using System.Collections.Generic;

namespace VIDigger
{
    public class DocPackage
    {
        Dictionary<string, string> _descVars;
        Dictionary<string, string> _affVars;
        Dictionary<string, string> _recVars;
        List<string> _checkIds;
        //Keyed to the above var dictionaries
        Dictionary<string, Dictionary<string, string>> _varGroups;
                
        //Empty document creation
        public DocPackage()
        {
            _descVars = new Dictionary<string, string>();
            _affVars = new Dictionary<string, string>();
            _recVars = new Dictionary<string, string>();
            
            // The keys desc, aff and rec map to the same dictionary objects the three properties
            // expose, so a write through AddVar shows up in the matching property.
            _varGroups = new Dictionary<string, Dictionary<string, string>>();

            _checkIds = new List<string>();

            _varGroups.Add("desc", _descVars);
            _varGroups.Add("aff", _affVars);
            _varGroups.Add("rec", _recVars);
        }

        public void AddVar(string varGroup, string key, string value)
        {
            // The first value for a key wins, and a later AddVar with the same key is ignored. A
            // group name other than desc, aff or rec throws KeyNotFoundException from the
            // dictionary indexer.
            if( !_varGroups[varGroup].ContainsKey(key) )
                _varGroups[varGroup].Add(key, value);
        }

        public Dictionary<string, string> DescriptionVars { get { return _descVars; } }
        public Dictionary<string, string> AffectedSystemVars { get { return _affVars; } }
        public Dictionary<string, string> RecommendationVars { get { return _recVars; } }

        public List<string> Ids { get { return _checkIds; } }

        /// <summary>
        /// Returns the new count, e.g. 1 after the first id. Duplicate ids are kept.
        /// </summary>
        public int AddId(string id)
        {
            _checkIds.Add(id);
            return _checkIds.Count;
        }

        public bool HasId(string id)
        {
            foreach (string chkId in _checkIds)
            {
                // Exact, case-sensitive comparison against each stored id in turn.
                if (chkId.CompareTo(id) == 0)
                    return true;
            }

            return false;
        }


        public override string ToString()
        {
            string retStr = "";

            // Only the variable groups are printed, not the ids.
            foreach (KeyValuePair<string, Dictionary<string, string>> kvPairVarGroup in _varGroups)
            {
                retStr += "Var Group: " + kvPairVarGroup.Key + "\r\n";
                foreach (KeyValuePair<string, string> kvPair in kvPairVarGroup.Value)
                {
                    retStr += "\tVar: " + kvPair.Key + " = " + kvPair.Value + ";\r\n"; 
                }
            }

            return retStr;
        }
    }
}
