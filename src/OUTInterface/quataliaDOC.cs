/*
 * Holds one doctor record as six string properties with public setters and has no behavior of its
 * own.
 */
namespace OUTInterface
{
    /// <summary>
    /// 한미 병리전문의 (/api/v1/doctor)
    /// </summary>
    public class quataliaDOC
    {
        public string id { get; set; }
        public string name { get; set; }
        public string boardno { get; set; }
        public string licenseno { get; set; }
        public string ConfirmerCode { get; set; }
        public string TesterCode { get; set; }
    }
}
