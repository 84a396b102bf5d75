using System;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core
{
	/// <summary>
	/// Exception that represents an unsuccessful ResultEnum value.
	/// </summary>
	public class ErrorResultException : Exception
    {

        #region Private Data Members

        private ResultEnum _result;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResultException"/> class.
        /// </summary>
        /// <param name="result">Result.</param>
        public ErrorResultException(ResultEnum result)
        {
            if (result.IsSuccess())
            {
                throw new ArgumentException();
            }

            _result = result;
        }

        #endregion

        #region Public  Properties

        /// <summary>
        /// The result if this exception.
        /// </summary>
        public ResultEnum Result
        {
            get
            {
                return _result;
            }
        }

        #endregion

        #region Public  Methods

        public override string ToString()
        {
            // Shows the result's message text rather than the exception message.
            return string.Format("[ErrorResultException: Result={0}]", Result.ToMessage());
        }

        #endregion
    }
}
