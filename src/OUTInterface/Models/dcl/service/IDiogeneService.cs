/*
 * Declares operations over DclDto records that report their outcome as ResponseStatus.
 */
using OUTInterface.Models.dcl.dto;
using OUTInterface.support.response;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows.Forms;

namespace OUTInterface.Models.dcl.service
{
    public interface IDiogeneService
    {

        DclDtoList GetGSCDList(DclDtoList dclDtoList);
        /// <summary>
        /// Takes the whole DclDtoList and a TextBox, but no transaction, unlike the Insert methods
        /// below.
        /// </summary>
        ResponseStatus OrderInsertDCL(DclDtoList dto, TextBox txtJobList);
        /// <summary>
        /// InsertOrder and the three methods after it share one signature taking an
        /// OleDbTransaction, so a caller can run them inside one transaction.
        /// </summary>
        ResponseStatus InsertOrder(DclDtoList insertList, OleDbTransaction transaction, TextBox txtJobList);
        ResponseStatus InsertPatient(DclDtoList insertList, OleDbTransaction transaction, TextBox txtJobList);
        ResponseStatus InsertTest(DclDtoList insertList, OleDbTransaction transaction, TextBox txtJobList);
        ResponseStatus InsertResult(DclDtoList insertList, OleDbTransaction transaction, TextBox txtJobList);
        ResponseStatus fnInsertOutBioSendHistoryNew(List<DclDto> filteredList);
        /// <summary>
        /// Returns nothing, so any outcome must come back through its arguments or other state.
        /// </summary>
        void CheckMatched(List<DclDto> dto, Dictionary<string, int> gscdList, List<string> serverInfo);
        ResponseStatus CheckList(List<DclDto> checkedList, DclDtoList serverInfo);
    }
}
