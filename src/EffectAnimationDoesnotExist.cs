/*
 * Exception whose message is the effect name passed to its constructor.
 */
using System;

public class EffectAnimationDoesnotExist : Exception
{
    public EffectAnimationDoesnotExist(string name) : base(name)
    {
    }
}
