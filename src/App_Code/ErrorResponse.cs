using System;

namespace Services
{
	public class ErrorResponse
	{
		public string ErrorMessage { get; set; }
	}

	public static class ExceptionExtensions
	{
		// The message of the exception and of each inner exception, for the caller of the service.
		public static string WebErrorMessage(this Exception ex)
		{
			return ex.InnerException == null ? ex.Message : ex.Message + " " + ex.InnerException.WebErrorMessage();
		}
	}
}
