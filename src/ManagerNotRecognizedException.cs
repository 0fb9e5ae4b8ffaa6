/*
 * Plain exception type that passes its message straight to the base Exception.
 */
using System;

public class ManagerNotRecognizedException:Exception
{
    public ManagerNotRecognizedException(string Message):base(Message)
    {

    }
}
