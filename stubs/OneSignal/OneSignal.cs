// Stand-in for the OneSignal push plug-in (global OneSignal, and its OneSignalPush.MiniJSON helper).
// No push service: IdsAvailable hands back a device id and push token of this machine, and
// PostNotification keeps the notification and reports success.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public static class OneSignal
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public static readonly List<Dictionary<string, object>> PostedNotifications = new List<Dictionary<string, object>>();

    static byte[] Hash(string salt) => SHA256.HashData(Encoding.UTF8.GetBytes(salt + Environment.MachineName));
    static string DeviceId => new Guid(Hash("device:").AsSpan(0, 16)).ToString();
    static string PushToken => Convert.ToHexString(Hash("push:")).ToLowerInvariant();

    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate) => inIdsAvailableDelegate(DeviceId, PushToken);

    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess, OnPostNotificationFailure inOnPostNotificationFailure)
    {
        PostedNotifications.Add(data);
        inOnPostNotificationSuccess?.Invoke(new Dictionary<string, object> { { "id", Guid.NewGuid().ToString() }, { "recipients", 1 } });
    }
}

namespace OneSignalPush.MiniJSON
{
    public static class Json { public static string Serialize(object obj) => System.Text.Json.JsonSerializer.Serialize(obj); }
}
