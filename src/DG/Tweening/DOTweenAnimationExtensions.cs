/*
 * Extends Type with a check for being a given base type or deriving from it.
 */
using System;
namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        /// Returns TRUE if the type is the given type or a subclass of it.
        public static bool IsSameOrSubclassOf(this Type t, Type tBase)
        {
            // IsSubclassOf is false for the type itself, hence the equality check.
            return t.IsSubclassOf(tBase) || t == tBase;
        }
    }
}
