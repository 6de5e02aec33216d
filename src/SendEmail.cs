/*
 * Opens the device's mail client with a prefilled feedback message whose subject carries the app
 * version, device model and OS, all URL-escaped.
 */
using UnityEngine;

public static class SendEmail {

    public static void SendEmailToUS() {
        string mailAddress = "feedback@support.example";
        string MySubject = MyEscapeURL("Color Bounce (" + MyPhoneInfo() + ")");
        string MsgBody = MyEscapeURL("Please write down your idea \r\n Thanks !");

        Application.OpenURL("mailto:" + mailAddress + "?subject=" + MySubject + "&body=" + MsgBody);
    }

    static string MyEscapeURL(string url) {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    static string MyPhoneInfo() {
        string os = SystemInfo.operatingSystem;
        string version = Application.version;
        string deviceModel = SystemInfo.deviceModel;

        return version + " ," + deviceModel + " ," + os;
    }


}
