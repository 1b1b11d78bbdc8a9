/*
 * Bundles int-keyed DclDto records, a string-to-int map and a string list; only the map starts
 * non-null.
 */
using System.Collections.Generic;

namespace OUTInterface.Models.dcl.dto
{
    public class DclDtoList
    {

        public Dictionary<int, DclDto> dclDto { get; set; }
        public Dictionary<string, int> gscdList { get; set; } = new Dictionary<string, int>();
        public List<string> serverInfo { get; set; }
    }
}
