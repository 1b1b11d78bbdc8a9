/*
 * Plain data holder for one result record, with an integer Id and every other field stored as a
 * string, so dates, age and codes stay as text with no parsing or validation here.
 */
namespace InstituteInterface.NewClient.Models
{
    public class DxResult
    {
        public int Id { get; set; }
        /// <summary>
        /// The date fields are plain strings, so their format depends entirely on whoever fills
        /// them.
        /// </summary>
        public string ReceiptDate { get; set; }
        public string ReportedDate { get; set; }
        /// <summary>
        /// Stored as a string here, while Slip keeps ReceiptNumber as a nullable double.
        /// </summary>
        public string ReceiptNumber { get; set; }
        public string HospitalName { get; set; }
        public string PatientName { get; set; }
        public string ChartNumber { get; set; }
        public string ResidentRegistrationNumber { get; set; }
        public string Sex { get; set; }
        public string Age { get; set; }
        public string InsuranceCode { get; set; }
        public string ExamCode { get; set; }
        public string InsuranceCodeDescription { get; set; }
        public string SalesOfficeCode { get; set; }
        public string PathologyNumber { get; set; }
        public string Gross { get; set; }
        public string Micro { get; set; }
        public string Dx { get; set; }
        public string Sign { get; set; }
        public string Signer1Id { get; set; }
        public string SalesRep { get; set; }
        public string ExportedTime { get; set; }
    }
}
