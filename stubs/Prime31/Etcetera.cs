// Stand-in for Prime31's Android device plug-in: dialogs, toasts, the review prompt, sharing and
// the e-mail composer are printed; saving to the gallery copies the file into data/Gallery.
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		static void Say(string what) { Debug.Log("[EtceteraAndroid] " + what); }

		public static bool saveImageToGallery(string pathToPhoto, string title)
		{
			string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
			Directory.CreateDirectory(gallery);
			File.Copy(pathToPhoto, Path.Combine(gallery, Path.GetFileName(pathToPhoto)), true);
			Say("saveImageToGallery " + Path.GetFileName(pathToPhoto) + " in " + title);
			return true;
		}

		public static void showToast(string text, bool useShortDuration) { Say("toast: " + text); }
		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage) { Say("share: " + subject + " " + fullPathToImage); }
		public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isCustomLayout) { Say("askForReview: " + title); }
		public static void showProgressDialog(string title, string message) { Say("progress: " + title); }
		public static void hideProgressDialog() { Say("progress hidden"); }
		public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath) { Say("email: " + subject + " attachment " + attachmentFilePath); }
		public static void showAlert(string title, string message, string positiveButton) { Say("alert: " + title + ": " + message); }
	}
}
