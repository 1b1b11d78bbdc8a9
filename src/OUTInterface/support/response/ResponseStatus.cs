/*
 * Carries an operation's outcome as a success flag, a fixed message and a free-form log. Callers
 * pick a named status, can attach details through WithLog, and branch on IsSuccess.
 */
namespace OUTInterface.support.response
{
    /// <summary>
    /// 처리 결과 (성공 여부, 메세지, 로그).
    /// 각 상태는 호출할 때마다 새 인스턴스를 돌려주므로, 받은 쪽에서 Log 를 바꿔도 다른 호출에 남지 않는다.
    /// </summary>
    public class ResponseStatus
    {
        public bool IsSuccess { get; }
        public string Message { get; }
        public string Log { get; set; }

        /// <summary>
        /// The constructor is private, so instances come only from the static properties and
        /// WithLog. Log is empty unless given.
        /// </summary>
        private ResponseStatus(bool rbSuccess, string rsMessage, string rsLog = "")
        {
            IsSuccess = rbSuccess;
            Message = rsMessage;
            Log = rsLog;
        }

        /// <summary>같은 상태에 로그만 붙인 새 인스턴스</summary>
        public ResponseStatus WithLog(string rsLog)
        {
            // IsSuccess and Message carry over, and the original instance keeps its own Log.
            return new ResponseStatus(IsSuccess, Message, rsLog);
        }

        /// <summary>
        /// Two reads of SUCCESS are different objects, so compare statuses by IsSuccess or Message,
        /// not by reference.
        /// </summary>
        public static ResponseStatus SUCCESS => new ResponseStatus(true, "정상 처리");
        /// <summary>
        /// Only SUCCESS reports true; every status below it is a failure.
        /// </summary>
        public static ResponseStatus EXISTS_PRE_ORDER_ERROR => new ResponseStatus(false, "기존 접수자료 존재");
        public static ResponseStatus ORDER_INSERT_ERROR => new ResponseStatus(false, "접수자료 전송 오류");
        public static ResponseStatus LabOutPatient_INSERT_ERROR => new ResponseStatus(false, "환자정보(LabOutPatient) 저장 오류");
        public static ResponseStatus LabOutOrder_INSERT_ERROR => new ResponseStatus(false, "처방정보(LabOutOrder) 저장 오류");
        public static ResponseStatus LabOutTest_INSERT_ERROR => new ResponseStatus(false, "검사정보(LabOutTest) 저장 오류");
        public static ResponseStatus LabOutResult_INSERT_ERROR => new ResponseStatus(false, "결과정보(LabOutResult) 저장 오류");
        public static ResponseStatus HISTORY_INSERT_ERROR => new ResponseStatus(false, "전송이력(GB26MP) 저장 오류");
        public static ResponseStatus HISTORY_DELETE_ERROR => new ResponseStatus(false, "전송이력(GB26MP) 삭제 오류");
        public static ResponseStatus GB26CP_INSERT_ERROR => new ResponseStatus(false, "전송로그(GB26CP) 저장 오류");
        public static ResponseStatus DCL_NOT_MATCHED_ATCD_CNT => new ResponseStatus(false, "세부항목 건수 불일치");
    }
}
