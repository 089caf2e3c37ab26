using UnityEngine;

public class TakeScreenshot : MonoBehaviour {
	/// <summary>
	/// This Variable is used for naming the screenshot files. It is incremented with every screenshot
	/// that is taken. So they are named screenshot1.png, screenshot2.png.. etc
	/// </summary>
	private int screenshotCount;
	void Update () {
		if (Input.GetKeyDown("f9")) {
			string screenshotFilename;
			//if there is an existing screenshot with that file name, the name is incremented 
			//and tried again.
			
			do 
			{
				screenshotCount++;
				screenshotFilename = "screenshot" + screenshotCount + ".png";
			} while (System.IO.File.Exists(screenshotFilename));
   
			//finally we got a filename which doesnt exist yet. so lets save the screenshot:		
			Application.CaptureScreenshot(screenshotFilename);
		}
	}
}
