// Stand-in for Prime31's Google Cloud Messaging (push) plugin. There is no push service here:
// registration fails through registrationFailedEvent, and nothing is sent.
using System;

namespace Prime31
{
	public static class GoogleCloudMessaging
	{
		public const string SERVICE_UNAVAILABLE = "SERVICE_NOT_AVAILABLE";

		static string s_sender_id;

		/// <summary>
		/// Registers for push with the sender id; the answer is registrationFailedEvent.
		/// </summary>
		public static void register(string gcmSenderId)
		{
			s_sender_id = gcmSenderId;
			GoogleCloudMessagingManager.RaiseRegistrationFailed(SERVICE_UNAVAILABLE);
		}

		/// <summary>
		/// Hands over the notifications that arrived while the app was closed; without a push
		/// service none arrive.
		/// </summary>
		public static void checkForNotifications()
		{
		}

		/// <summary>
		/// Clears the notifications shown; without a push service none are shown.
		/// </summary>
		public static void cancelAll()
		{
		}
	}

	public static class GoogleCloudMessagingManager
	{
		public static event Action<string> registrationSucceededEvent;
		public static event Action<string> registrationFailedEvent;

		internal static void RaiseRegistrationFailed(string error)
		{
			if (registrationFailedEvent != null)
			{
				registrationFailedEvent(error);
			}
		}
	}
}
