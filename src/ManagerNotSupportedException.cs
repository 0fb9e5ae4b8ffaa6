/*
 * Plain exception type that passes its message straight to the base Exception.
 */
using System;

public class ManagerNotSupportedException:Exception
{
    public ManagerNotSupportedException(string Message):base(Message)
    {

    }
}
