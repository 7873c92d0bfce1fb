/*
 * Exception that carries only a message and adds no state of its own.
 */
using System;

namespace Backtester
{
	public class BacktestException : System.Exception
	{
		public BacktestException(String message) : base(message)
		{
		}
	}
}
