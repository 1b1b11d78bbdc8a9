/*
 * Plain data holder for one slip record, sharing hospital, patient and code fields with DxResult
 * and adding SalesOfficeName and ExamClassification.
 */
namespace InstituteInterface.NewClient.Models
{
    public class Slip
    {
        public int Id { get; set; }
        public string ReceiptDate { get; set; }
        /// <summary>
        /// A nullable double, so an absent receipt number is null rather than zero, unlike the
        /// string field in DxResult.
        /// </summary>
        public double? ReceiptNumber { get; set; }
        public string SalesOfficeName { get; set; }
        public string HospitalName { get; set; }
        public string PatientName { get; set; }
        public string ChartNumber { get; set; }
        public string ResidentRegistrationNumber { get; set; }
        public string Sex { get; set; }
        public string Age { get; set; }
        public string InsuranceCode { get; set; }
        public string InsuranceCodeDescription { get; set; }
        public string ExamCode { get; set; }
        public string ExamClassification { get; set; }
        public string SalesRep { get; set; }
    }
}
