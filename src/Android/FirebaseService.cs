/*
 * Two Firebase services: one logs each refreshed registration token, the other turns each incoming
 * data message into a notification whose tap opens SlideMainActivity, carrying every data pair as
 * strings in a bundle under "pushData". The message's "title" and "body" data values become the
 * notification's text.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Firebase.Iid;
using Firebase.Messaging;
using Privetix.ClassActivity;

namespace Privetix
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            Log.Debug("FirebaseService", "Refreshed token: " + FirebaseInstanceId.Instance.Token);
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMensagemService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            Bundle pushData = new Bundle();
            foreach (var item in message.Data)
                pushData.PutString(item.Key, item.Value);

            Intent intent = new Intent(this, typeof(SlideMainActivity));
            intent.PutExtra("pushData", pushData);

            // Id 0 makes each new notification replace the one shown before, and request code 0
            // with UpdateCurrent makes the pending intent carry the newest push data.
            NotificationManager.FromContext(this).Notify(0, new Notification.Builder(this)
                .SetSmallIcon(Resource.Drawable.Icon)
                .SetContentTitle(message.Data["title"])
                .SetContentText(message.Data["body"])
                .SetContentIntent(PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent))
                .Build());
        }
    }
}
