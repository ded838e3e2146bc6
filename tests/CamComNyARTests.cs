using System;
using System.Runtime.InteropServices;
using System.Threading;
using ARSS.Components;
using Xunit;

public class CamComNyARTests
{
    [Fact]
    public void ListsBothCamerasInOrder()
    {
        Assert.Equal(new[] { "Stand-in camera 0", "Stand-in camera 1" }, new CamCom_NyAR().GetCamNames());
    }
}
