using System;

namespace Core.Exceptions
{
    public class MaxElementCountExceededException : Exception
    {
        private bool canProceed;

        public bool CanProceed
        {
            get { return this.canProceed; }
            set { this.canProceed = value; }
        }
    }
}
