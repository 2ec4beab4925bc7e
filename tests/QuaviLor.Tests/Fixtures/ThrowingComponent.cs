// A test component that fails while it is created.
using System;
using QuaviLor.Dashboard.Components;

public class ThrowingComponent : ComponentControl
{
    public ThrowingComponent()
    {
        throw new InvalidOperationException("The test component cannot be created.");
    }
}
