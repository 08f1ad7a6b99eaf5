/*
 * Runs a coroutine that waits on a given WWW request until it completes.
 */
using UnityEngine;
using System.Collections;

public class CTmpLoader : Daemon<CTmpLoader>
{
	public void Startload(WWW ww)
    {
        StartCoroutine(load(ww));
    }
    public IEnumerator load(WWW ww)
    {
        yield return ww;
    }
}
