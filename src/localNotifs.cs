/*
 * On start, and only on Android API level 16 or higher, decides whether to schedule a fixed set of
 * four local notifications, using a timestamp kept in PlayerPrefs. The first run schedules them at
 * once. Later runs reschedule only when more than an hour has passed since the last scheduling,
 * cancelling ids 1 to 4 first. SetNotifications records the new timestamp before it schedules
 * anything.
 */
using UnityEngine;
using System;



public class localNotifs : MonoBehaviour {

	 DateTime currentDate;
        DateTime oldDate;

		/// <summary>
		/// Start this instance.
		/// </summary>

		void Start() {
		// Below API level 16 nothing is scheduled or cancelled.
		if(GetSDKLevel() >= 16){
			ConsiderNotifications();
		}
		
		}
		
		
		/// <summary>
		/// Considers the notifications.
		/// </summary>
        void ConsiderNotifications() {
            if (PlayerPrefs.HasKey("sysString")) {
                currentDate = System.DateTime.Now;

                // The stored string is the DateTime.ToBinary value written by SetNotifications, so
                // FromBinary restores that moment.
                DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sysString")));

                TimeSpan difference = currentDate.Subtract(oldDate);
                // Within an hour of the last scheduling nothing changes. After that, the pending
                // set is cancelled and rebuilt, which restarts every delay from now.
                if (difference.TotalMinutes > 60) {
                    CancelNotifications();
                    SetNotifications();
                }
            } else
                SetNotifications();
        }
		
		/// <summary>
		/// Cancels the notifications.
		/// </summary>
        void CancelNotifications() {
            // These ids match the four used in SetNotifications, so rescheduling does not leave
            // earlier copies pending.
            LocalNotification.CancelNotification(1);
            LocalNotification.CancelNotification(2);
            LocalNotification.CancelNotification(3);
			LocalNotification.CancelNotification(4);
        }
		
		/// <summary>
		/// Sets the notifications.
		/// </summary>
        void SetNotifications() {

            // Saving the time here gives ConsiderNotifications its reference point on the next
            // start.
            PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());

            int id = 1;
            long delay = 257400;
            LocalNotification.SendNotification(id, delay , "10x10", "Stones are invating Stoned mode!", new Color32(0xff, 0x44, 0x44, 128), true, true, true, "app_icon");

            id = 2;
           
            delay = 603000;
            LocalNotification.SendNotification(id, delay, "10x10", "Beat your own record", Color.blue, true, true, true, "app_icon");

            id = 3;
            delay = 1812600;
            LocalNotification.SendNotification(id, delay, "10x10", "Stones are invating Stoned mode!", new Color32(0xff, 0x44, 0x44, 128), true, true, true, "app_icon");

            id = 4;
            delay = 5184000;
            LocalNotification.SendNotification(id, delay, "10x10", "Hey! Blocks are everywhere.", Color.blue, true, true, true, "app_icon");
        }

        int GetSDKLevel() {
            // gets the android version number (Api Level) using a AndroidJNI call
            IntPtr version = AndroidJNI.FindClass("android.os.Build$VERSION");
            // "I" is the JNI type signature for int, matching the type of SDK_INT.
            IntPtr versionID = AndroidJNI.GetStaticFieldID(version, "SDK_INT", "I");
            return AndroidJNI.GetStaticIntField(version, versionID);
        }

}
