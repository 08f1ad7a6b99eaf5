/*
 * Holds the Google Play public key as a static string for other code to read.
 */
using UnityEngine; 

public class GooglePlay{	
	public GooglePlay(){
		
	}
	
	public static string PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
}
