/*
 * Declares a callback that takes a sender and a DateTime and returns a boolean.
 */
using System;

namespace CalveTor.ParameterForm
{
    public delegate bool ValueChanggingHandler(object sender, DateTime dt);
}
