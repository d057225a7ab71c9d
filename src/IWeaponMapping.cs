/*
 * Maps an integer input ID to an ID of the generic output type.
 */
using UnityEngine;

public interface IWeaponMapping<TOut>
{
    TOut GetIdOf(int inputID);
}
