/*
 * Forwards named events to the Android host. Each public method, only when running on Android,
 * passes an event name and one string payload to sendAndroidMessage, which calls UnityHelper on
 * the current activity. On every other platform the calls do nothing. Multi-value payloads are
 * joined with the tilde separator, except in Event_trackable_lost, which uses a comma.
 */
using UnityEngine;

public class SendAndroidMsg : MonoBehaviour {

    /// <summary>
    /// The receiving side must split payloads on this character. For example, progress 0.5 with
    /// object "car" is sent as "0.5~car".
    /// </summary>
    private static string splitStr = "~";

    //ViewAction_show_view_targetHintButton 顯現或隱藏 targetHint Button
    public static void ViewAction_show_view_webview(bool isOpen, string link) {
        if (Application.platform == RuntimePlatform.Android) {
            // Concatenating a bool yields "True" or "False", so opening a link sends "True~"
            // followed by the link.
            sendAndroidMessage("ViewAction_show_view_webview", isOpen + splitStr + link);
        }
    }

    //Event_download_progress 回傳目前下載cmapaign的進度狀態
    public static void Event_download_progress(float progress, string arObject) {
        if (Application.platform == RuntimePlatform.Android) {
            // Float-to-string conversion follows the current culture, so the decimal mark in the
            // payload can differ between device locales.
            sendAndroidMessage("Event_download_progress", progress + splitStr + arObject);
        }
    }

    //Event_preload_progress 回傳目前下載campaign/page的進度狀態
    public static void Event_preload_progress(float progress, string arObject) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Event_preload_progress", progress + splitStr + arObject);
        }
    }

    //Event_download_dataset 回傳目前下載cmapaign的進度狀態
    public static void Event_download_dataset(float progress, string campaign) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Event_download_dataset", progress + splitStr + campaign);
        }
    }

    //傳到androidwebview trackable Id and Name
    public static void Event_trackable_found(string targetStr) {
        if (Application.platform == RuntimePlatform.Android) {
            // The target string is sent as given, with no separator added.
            sendAndroidMessage("Event_trackable_found", targetStr);
        }
    }

    //傳到load status到android
    public static void Event_loading_3dmodel(bool loading) {
        if (Application.platform == RuntimePlatform.Android) {
            // An empty string plus a bool sends "True" or "False".
            sendAndroidMessage("Event_loading_3dmodel", "" + loading);
        }
    }

    //傳到androidwebview 丟失 is2D?trackable Name
    public static void Event_trackable_lost(bool is2D, string targetStr) {
        if (Application.platform == RuntimePlatform.Android) {
            // Uses a comma rather than splitStr, so a lost 3D target "car" sends "False,car".
            sendAndroidMessage("Event_trackable_lost", is2D + "," + targetStr);
        }
    }

    //傳送android 有deleteCampaign 訊號過來remove
    public static void ViewAction_show_btn_removeScene() {
        if (Application.platform == RuntimePlatform.Android) {
            // The payload is always the fixed text false.
            sendAndroidMessage("ViewAction_show_btn_removeScene", "false");
        }
    }

    //傳到android關閉動作列、隱藏ARmenu、顯現floatView! vuforia start
    public static void Event_qcar_start() {
        if (Application.platform == RuntimePlatform.Android) {
            // No data is carried; the event name alone is the signal.
            sendAndroidMessage("Event_qcar_start", string.Empty);
        }
    }

    //傳到android開啟動作列、顯現ARmenu、隱藏floatView! vuforia stop
    public static void Event_qcar_stop() {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Event_qcar_stop", string.Empty);
        }
    }

    //android ViewAction_show_view_targetHint 顯現或隱藏 targetHint Button 使用 TargetHintPanel SetActive
    public static void ViewAction_show_view_targetHint(bool isHintOn) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("ViewAction_show_view_targetHint", string.Empty + isHintOn);
        }
    }

    public static void Action_send_string(string contentString) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Action_send_string", string.Empty + contentString);
        }
    }

    public static void Error_message(string error) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Error_message", error);
        }
    }

    public static void Set_App_Key() {
        if (Application.platform == RuntimePlatform.Android) {
            // Set_App_Key carries no payload, while Get_App_Key sends the key itself as the
            // payload.
            sendAndroidMessage("Set_App_Key", string.Empty);
        }
    }

    public static void Get_App_Key(string appKey) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Get_App_Key", appKey);
        }
    }

    public static void Get_Type(int typeNum) {
        if (Application.platform == RuntimePlatform.Android) {
            // The int is sent as its decimal text, so 2 becomes "2".
            sendAndroidMessage("Get_Type", string.Empty + typeNum);
        }
    }

    public static void Set_Campaign_List_Json(string JsonStr) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Set_Campaign_List_Json", JsonStr);
        }
    }

    public static void Set_Target_List_JSON(string JsonStr) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Set_Target_List_JSON", JsonStr);
        }
    }

    public static void Set_Object_List_JSON(string JsonStr) {
        if (Application.platform == RuntimePlatform.Android) {
            sendAndroidMessage("Set_Object_List_JSON", JsonStr);
        }
    }

    //下載完成 boolean true 成功下載， false 下載失敗!  progress:現在下載進度
    public static void Event_AllObjectLoadCompleted(bool isDownloadSuccess, float progress) {
        if (Application.platform == RuntimePlatform.Android) {
            // The success flag comes first, so a completed download at full progress sends
            // "True~1".
            sendAndroidMessage("Event_AllObjectLoadCompleted", isDownloadSuccess + splitStr + progress);
        }
    }

    /// <summary>
    /// Reads the static currentActivity field of UnityPlayer and calls its instance method
    /// UnityHelper with two strings. This only works on Android, which is why every caller checks
    /// the platform first. The using block disposes the class handle after the call.
    /// </summary>
    static void sendAndroidMessage(string methodName, string paramValues) {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("UnityHelper", methodName, paramValues);
        }
    }
}
