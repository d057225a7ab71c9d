/*
 * Marks a type that exposes a parameterless Init method for callers to run.
 */
using UnityEngine;

public interface INeedInit
{
	void Init();
}
