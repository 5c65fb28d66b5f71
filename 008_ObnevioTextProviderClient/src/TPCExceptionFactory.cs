/*
 * Rebuilds a caught exception as a new instance of its own runtime type, with the caught one as
 * the inner exception, so catch blocks see the same type and the original stack trace stays
 * reachable.
 */
using System;
using Obnevio.TextProviderClient;


namespace Obnevio.TextProviderClient
{
    public class TPCExceptionFactory
    {
        public static System.Exception ExceptionWarpper(System.Exception exception)
        {
            if (exception is TPCException)
            {
                if (exception is TPCPipeOperationException)
                {
                    // The Error value is copied over because this type's constructor takes it
                    // together with the inner exception.
                    return new TPCPipeOperationException(((TPCPipeOperationException)exception).Error, exception);
                }
                else if (exception is TPCCreateFailedException)
                {
                    return new TPCCreateFailedException(((TPCCreateFailedException)exception).Error, exception);
                }
                else
                {
                    // Any other TPCException type is built through its single-Exception
                    // constructor, which brings back its fixed message.
                    return Activator.CreateInstance(exception.GetType(), exception) as Exception;
                }
            }
            else
            {
                // An exception outside TPCException is rebuilt through a (string, Exception)
                // constructor that reuses the original message.
                return Activator.CreateInstance(exception.GetType(),exception.Message, exception) as Exception;
            }
        }

    }


}
