/*
 * Offers the same event API as SendAndroidMsg. Every public method passes its arguments unchanged
 * to the SendAndroidMsg method of the same name, so events reach only an Android host and are
 * ignored elsewhere. The class also declares native functions bound with DllImport to
 * "__Internal", meaning symbols linked directly into the app binary rather than loaded from a
 * separate library.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class SendMessageBehaviour {

    //ViewAction_show_view_targetHintButton 顯現或隱藏 targetHint Button
    [DllImport("__Internal")]
    static extern void _ViewAction_show_view_webview(bool isOpen, string link);

    //Event_download_progress 回傳目前下載cmapaign的進度狀態
    [DllImport("__Internal")]
    static extern void _Event_download_progress(float progress, string arObject);

    //Event_download_dataset 回傳目前下載cmapaign的進度狀態
    [DllImport("__Internal")]
    static extern void _Event_download_dataset(float progress, string campaign);

    //傳到androidwebview trackable Id and Name
    [DllImport("__Internal")]
    static extern void _Event_trackable_found(string targetStr);

    //加載模型前開啟！
    [DllImport("__Internal")]
    static extern void _Event_loading_3dmodel(bool loading);

    //傳到androidwebview 丟失 is2D?trackable Name
    [DllImport("__Internal")]
    static extern void _Event_trackable_lost(bool is2D, string targetStr);

    //傳送android 有deleteCampaign 訊號過來remove
    [DllImport("__Internal")]
    static extern void _ViewAction_show_btn_removeScene();

    //傳到android關閉動作列、隱藏ARmenu、顯現floatView!
    [DllImport("__Internal")]
    static extern void _Event_qcar_start();

    //傳到android開啟動作列、顯現ARmenu、隱藏floatView!
    [DllImport("__Internal")]
    static extern void _Event_qcar_stop();

    //ViewAction_show_btn_targetHint 顯現或隱藏 targetHint Button 
    [DllImport("__Internal")]
    static extern void _ViewAction_show_view_targetHint(bool isHintOn);

    /// <summary>
    /// These externs have no managed body. Calling one requires a native function with exactly this
    /// name and signature in the app binary, or the call fails at run time with
    /// EntryPointNotFoundException.
    /// </summary>
    [DllImport("__Internal")]
    static extern void _Action_send_string(string contentString);

    [DllImport("__Internal")]
    static extern void _Error_message(string error);

    /// <summary>
    /// Takes no arguments, matching the payload-free Set_App_Key event.
    /// </summary>
    [DllImport("__Internal")]
    static extern void _Set_App_Key();

    [DllImport("__Internal")]
    static extern void _Get_App_Key(string appKey);

    /// <summary>
    /// Passes an int, which maps to a 32-bit native int.
    /// </summary>
    [DllImport("__Internal")]
    static extern void _Get_Type(int typeNum);

    [DllImport("__Internal")]
    static extern void _Get_Campaign_List_JSON(string JsonStr);

    [DllImport("__Internal")]
    static extern void _Get_Target_List_JSON(string JsonStr);

    [DllImport("__Internal")]
    static extern void _Get_Object_List_JSON(string JsonStr);

    //下載完成 boolean true 成功下載， false 下載失敗!  float:現在下載進度
    [DllImport("__Internal")]
    static extern void _Event_AllObjectLoadCompleted(bool isDownloadSuccess, float progress);


    //ViewAction_send_message_show 外界呼叫：顯現或隱藏 targetHint Button
    public static void ViewAction_show_view_webview(bool isOpen, string link) {
        // Goes through SendAndroidMsg, so the platform check happens there rather than here.
        SendAndroidMsg.ViewAction_show_view_webview(isOpen, link);
    }

    public static void Event_download_progress(float progress, string arObject) {
        // On Android the payload becomes progress and arObject joined by a tilde.
        SendAndroidMsg.Event_download_progress(progress, arObject);
    }

    public static void Event_preload_progress(float progress, string arObject) {
        // Same payload shape as Event_download_progress, but sent under the Event_preload_progress
        // name.
        SendAndroidMsg.Event_preload_progress(progress, arObject);
    }

    //傳到androidwebview trackable下載完dataset的進度
    public static void Event_download_dataset(float progress, string campaign) {
        // Progress and campaign are joined the same way, for example "0.25~c1".
        SendAndroidMsg.Event_download_dataset(progress, campaign);
    }

    //傳到androidwebview trackable Id and Name
    public static void Event_trackable_found(string targetStr) {
        SendAndroidMsg.Event_trackable_found(targetStr);
    }

    //傳到load status到android
    public static void Event_loading_3dmodel(bool loading) {
        // Sends the flag as "True" or "False".
        SendAndroidMsg.Event_loading_3dmodel(loading);
    }

    //傳到androidwebview 丟失 is2D?trackable Name
    public static void Event_trackable_lost(bool is2D, string targetStr) {
        // Joined with a comma, not a tilde, for example "True,poster".
        SendAndroidMsg.Event_trackable_lost(is2D, targetStr);
    }

    //傳送android 有deleteCampaign 訊號過來remove
    public static void ViewAction_show_btn_removeScene() {
        // Always reports false, with no argument to choose otherwise.
        SendAndroidMsg.ViewAction_show_btn_removeScene();
    }

    //傳到android關閉動作列、隱藏ARmenu、顯現floatView!
    public static void Event_qcar_start() {
        // Start and stop carry no payload; the host reacts to the event name alone.
        SendAndroidMsg.Event_qcar_start();
    }

    //傳到android開啟動作列、顯現ARmenu、隱藏floatView!
    public static void Event_qcar_stop() {
        SendAndroidMsg.Event_qcar_stop();
    }

    //android ViewAction_show_btn_targetHint 顯現或隱藏 targetHint Button
    public static void ViewAction_show_view_targetHint(bool isHintOn) {
        SendAndroidMsg.ViewAction_show_view_targetHint(isHintOn);
    }

    public static void Action_send_string(string contentString) {
        // The content is sent unchanged as the payload.
        SendAndroidMsg.Action_send_string(contentString);
    }

    public static void Error_message(string error) {
        SendAndroidMsg.Error_message(error);
    }

    public static void Set_App_Key() {
        SendAndroidMsg.Set_App_Key();
    }

    public static void Get_App_Key(string appKey) {
        // Sends the key text as the whole payload.
        SendAndroidMsg.Get_App_Key(appKey);
    }

    public static void Get_Type(int typeNum) {
        // The number travels as its decimal text.
        SendAndroidMsg.Get_Type(typeNum);
    }

    public static void Set_Campaign_List_Json(string JsonStr) {
        // The JSON string is forwarded as one payload, without any separator.
        SendAndroidMsg.Set_Campaign_List_Json(JsonStr);
    }

    public static void Set_Target_List_JSON(string JsonStr) {
        SendAndroidMsg.Set_Target_List_JSON(JsonStr);
    }

    public static void Set_Object_List_JSON(string JsonStr) {
        SendAndroidMsg.Set_Object_List_JSON(JsonStr);
    }

    public static void Event_AllObjectLoadCompleted(bool isDownloadSuccess, float progress) {
        // The success flag comes first, then progress, for example "False~0.6".
        SendAndroidMsg.Event_AllObjectLoadCompleted(isDownloadSuccess, progress);
    }
}
