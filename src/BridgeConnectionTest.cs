/*
 * Connects the bridge to both end transforms, waits ten seconds, and then repeats forever.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BridgeConnectionTest : MonoBehaviour 
{
	public Bridge bridge;
	public Transform bridgeConnectStart;
	public Transform bridgeConnectEnd;

	IEnumerator Start()
	{
		bridge.Connect( bridgeConnectStart, false );
		bridge.Connect( bridgeConnectEnd, true );
		yield return new WaitForSeconds( 10.0f );
		// Each pass disconnects, reconnects the start after half a second, then holds that state
		// for three seconds.
		while ( true )
		{
			bridge.Disconnect( false );
			yield return new WaitForSeconds( 0.5f );
			bridge.Connect( bridgeConnectStart, false );
			yield return new WaitForSeconds( 3.0f );
		}
	}
}
