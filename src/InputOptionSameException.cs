/*
 * An exception type with no message or data; SubmitAndLoadScene catches it to cancel the scene
 * load.
 */
using System;

public class InputOptionSameException : Exception
{
    public InputOptionSameException()
    {
    }
}
