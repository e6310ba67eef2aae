/*
 * Exception whose message combines a DataModelStatus with the Action (Add, Remove or ChangeLink)
 * during which a transaction failed.
 */
using System;

namespace DataManager
{
    public class TransactionException : ApplicationException
    {
        public TransactionException(DataModelStatus status, Action action)
            : base(string.Format("Transaction failed with status {0} when {1}", status, action))
        {
            
        }

        public enum Action
        {
            Add,
            Remove,
            ChangeLink
        }
    }
}
