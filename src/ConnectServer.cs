/*
 * Sends a form-encoded POST with a fixed body and an Authorization header to a fixed HTTPS
 * endpoint, then logs the result. Only WhenModelLoaded and WhenClickBtn send a request, and both
 * branches build the same request. For WhenTrackerFound the coroutine ends without yielding. The
 * method must be run through StartCoroutine, because the response is awaited by yielding the WWW
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConnectServer : MonoBehaviour {
    public enum Type {
        WhenClickBtn,
        WhenTrackerFound,
        WhenModelLoaded
    }

    public  static IEnumerator requestPost(Type type, Trackable trackable) {
        if (type == Type.WhenModelLoaded) {
            string postScoreURL = "https://coupon-service.example/service/Mobile.svc/Member/Coupon";
            string parametersString = "MemberId=10000001&ItemId=452&IP=10.0.1.14";
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            Hashtable postHeader = new Hashtable();
            postHeader.Add("Authorization", "YOUR_AUTHORIZATION_TOKEN");
            // Passing a byte body makes WWW send a POST. The body is the UTF-8 bytes of the
            // query-style parameter string.
            WWW request = new WWW(postScoreURL, encoding.GetBytes(parametersString), postHeader);
            yield return request;
            // A non-null error means the request failed, so the response text is read only in the
            // other branch.
            if (request.error != null) {
                Debug.Log("request error: " + request.error);
            } else {
                Debug.Log("request success");
                Debug.Log("returned data" + request.text);

            }
        } else if (type == Type.WhenClickBtn) {
            string postScoreURL = "https://coupon-service.example/service/Mobile.svc/Member/Coupon";
            string parametersString = "MemberId=10000001&ItemId=452&IP=10.0.1.14";
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            Hashtable postHeader = new Hashtable();
            postHeader.Add("Authorization", "YOUR_AUTHORIZATION_TOKEN");
            WWW request = new WWW(postScoreURL, encoding.GetBytes(parametersString), postHeader);
            yield return request;
            if (request.error != null) {
                Debug.Log("request error: " + request.error);
            } else {
                Debug.Log("request success");
                Debug.Log("returned data" + request.text);

            }
        }
    }
}
