/*
 * Holds one record as a set of string properties, filled either through setters or through one of
 * three constructors. No constructor checks or converts any value, so each property keeps whatever
 * string the caller passes, null included.
 */
namespace OUTInterface.Models.dcl.dto
{
    public class DclDto
    {
        public string CenterCode { get; set; }       /* CenterCode */

        public string JSDT { get; set; }       /* JSDT   */
        public string JSNO { get; set; }       /* JSNO */
        public string CUCD { get; set; }       /* CUCD */
        public string CUNM { get; set; }       /* CUNM */
        public string NOTE { get; set; }       /* NOTE */
        public string PTNM { get; set; }       /* PTNM */
        public string AGE { get; set; }        /* AGE */
        public string SEX { get; set; }        /* SEX */
        public string JNO1 { get; set; }       /* JNO1 */
        public string JNO2 { get; set; }       /* JNO2 */
        public string CHNO { get; set; }       /* CHNO */
        public string WARD { get; set; }       /* WARD */
        public string MENM { get; set; }       /* MENM */
        public string JKNM { get; set; }       /* JKNM */
        public string PIDT { get; set; }       /* PIDT */
        public string BSCD { get; set; }       /* BSCD */
        public string BSNM { get; set; }       /* BSNM */
        public string GSCD { get; set; }       /* GSCD */
        public string GSNM { get; set; }       /* GSNM */
        public string KCCD { get; set; }       /* KCCD */
        public string KCNM { get; set; }       /* KCNM */
        public string YYCD { get; set; }       /* YYCD */
        public string ATCD { get; set; }       /* ATCD */
        public string BOGI { get; set; }       /* 검체정보 */
        /// <summary>
        /// No constructor sets CHDT, so it stays null until it is assigned through its setter.
        /// </summary>
        public string CHDT { get; set; }
        /// <summary>
        /// Leaves every property null, so the caller must set each property it later reads.
        /// </summary>
        public DclDto()
        {
		}

        /// <summary>
        /// Sets only JSDT, JSNO and GSCD. Every other property, CenterCode included, stays null.
        /// </summary>
        public DclDto(string jsdt, string jsno, string gscd)
        {
            JSDT = jsdt;
            JSNO = jsno;
            GSCD = gscd;
		}

		/// <summary>
		/// Copies its 25 arguments into the matching properties in parameter order. Every argument
		/// is a string, so two swapped arguments still compile and silently land in the wrong
		/// properties; callers must follow this exact order. CHDT is not among the parameters.
		/// </summary>
		public DclDto(string centerCode, string jsdt, string jsno, string cucd, string cunm, string note, string ptnm, string age, string sex, string jno1, string jno2, string chno, string ward, string menm, string jknm, string pidt, string bscd, string bsnm, string gscd, string gsnm, string kccd, string kcnm, string yycd, string atcd, string bogi)
        {
            CenterCode = centerCode;
            JSDT = jsdt;
            JSNO = jsno;
            CUCD = cucd;
            CUNM = cunm;
            NOTE = note;
            PTNM = ptnm;
            AGE = age;
            SEX = sex;
            JNO1 = jno1;
            JNO2 = jno2;
            CHNO = chno;
            WARD = ward;
            MENM = menm;
            JKNM = jknm;
            PIDT = pidt;
            BSCD = bscd;
            BSNM = bsnm;
            GSCD = gscd;
            GSNM = gsnm;
            KCCD = kccd;
            KCNM = kcnm;
            YYCD = yycd;
            ATCD = atcd;
            BOGI = bogi;

        }
	}
}
