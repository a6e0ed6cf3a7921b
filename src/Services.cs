/*
 * Explicit int values start at 1, so default(ResponseType) names no member.
 */
namespace Services
{
    using System;
    
    /// <summary>
    /// Enum ResponseType
    /// </summary>
    public enum ResponseType : int
    {
        XML = 1,

        File = 2,

        Nortefen = 3,

        Json = 4
    }
}
