using System;
using Obnevio.TextProviderClient;
using Xunit;

public class TPCExceptionFactoryTests
{
    [Fact]
    public void ErrorCodeExceptions_RewrapKeepTypeAndErrorCode()
    {
        var pipe = new TPCPipeOperationException(232);
        // The rewrap builds a new exception of the same type. It keeps the error code, puts the
        // code in the message and holds the original as InnerException.
        var rewrapped = TPCExceptionFactory.ExceptionWarpper(pipe);
        var copy = Assert.IsType<TPCPipeOperationException>(rewrapped);
        Assert.Equal(232, copy.Error);
        Assert.Contains("232", copy.Message);
        Assert.Same(pipe, copy.InnerException);

        var create = new TPCCreateFailedException(2);
        var createCopy = Assert.IsType<TPCCreateFailedException>(TPCExceptionFactory.ExceptionWarpper(create));
        Assert.Equal(2, createCopy.Error);
        Assert.Same(create, createCopy.InnerException);
    }

    [Fact]
    public void FixedMessageException_RewrapsToSameTypeWithItsMessage()
    {
        var busy = new TPCBusyException();
        var copy = Assert.IsType<TPCBusyException>(TPCExceptionFactory.ExceptionWarpper(busy));
        // A type with a fixed message gets that message, not one taken from the original.
        Assert.Equal("Task is in processing", copy.Message);
        Assert.Same(busy, copy.InnerException);
    }

    [Fact]
    public void OtherException_RewrapsWithItsOwnMessage()
    {
        var io = new System.IO.IOException("pipe broken");
        // A type with no error code keeps its type and its own message.
        var copy = Assert.IsType<System.IO.IOException>(TPCExceptionFactory.ExceptionWarpper(io));
        Assert.Equal("pipe broken", copy.Message);
        Assert.Same(io, copy.InnerException);
    }
}
