/*
 * Detected object categories 0 to 5; eCount, 6, is their count.
 */
using UnityEngine;

internal enum EDetected
{
	eAllGameObjects = 0,
	eAllMaterials,
	eAllTextures,
	eAllScripts,
	eAllAudioClips,
	eAllGUISkins,
	eCount
}
