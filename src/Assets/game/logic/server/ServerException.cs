/*
 * Exception that carries a ServerErrorCode. Built from a code, its message is the code's name;
 * built from a message, as for connection failures, it gets the generic Error code.
 */
using DraneTro.Async;

namespace Assets.game.logic.server
{
	public class ServerException : System.Exception
	{
		public ServerException(ServerErrorCode errorCode) 
			: base(errorCode.ToString())
		{
			this.errorCode = errorCode;
		}

		public ServerException(string message)
			: base(message)
		{
			this.errorCode = ServerErrorCode.Error;
		}

		public ServerErrorCode errorCode { get; private set; }
	}
}
