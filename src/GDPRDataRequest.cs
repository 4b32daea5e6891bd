/*
 * Collects a privacy data request: the click handlers pick retrieval, erasure or cancellation and
 * toggle the acknowledgement, and SendRequest checks email, request type and acknowledgement in
 * that order, stopping with a red localized error at the first failure, then fetches the
 * advertising identifier and starts Upload, which posts the fields to the regulations URL and logs
 * the response. Start labels the erasure choice as erase or cancel depending on whether removal
 * was already requested.
 */
using System.Collections;
using System.Text.RegularExpressions;
using Serializer;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GDPRDataRequest : MonoBehaviour
{
    [SerializeField] private GameObject checkmarkDataRetrieve;
    [SerializeField] private GameObject checkmarkDataErasure;
    [SerializeField] private GameObject checkmarkUnderstood;
    [SerializeField] private InputField emailText;
    [SerializeField] private Text errorMessage;
    [SerializeField] private Text erasureText;
    [SerializeField] private Text erasureSubText;

    private string adId = "empty";
    private string gameName = "driveahead!";
    private string requestType = string.Empty;

    private void Start()
    {
        if (!DataCollectionSettings.IsDataRemovalRequested)
        {
            erasureText.text = SingletonBase<LocalizationManager>.Instance.GetString("erase_all_data");
            erasureSubText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("you_can_cancel_this_process_within_x_days", new[] { "30" });
        }
        else
        {
            erasureText.text = SingletonBase<LocalizationManager>.Instance.GetString("cancel_erasure");
            erasureSubText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("you_have_x_days_to_cancel_this_request", new[] { "30" });
        }
    }

    public void SendRequest()
    {
        bool isEmail = IsEmail();

        if (!isEmail)
        {
            errorMessage.color = new Color(1f, 0f, 0f, 1f);
            errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("invalid_email");
            return;
        }

        // A zero alpha hides any earlier error before the next checks run.
        errorMessage.color = new Color(1f, 0f, 0f, 0f);

        if (requestType.Equals(string.Empty))
        {
            errorMessage.color = new Color(1f, 0f, 0f, 1f);
            errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("select_request_type");
            return;
        }

        // activeInHierarchy is also false when a parent is inactive, so the box counts as unticked
        // then.
        if (!checkmarkUnderstood.activeInHierarchy)
        {
            errorMessage.color = new Color(1f, 0f, 0f, 1f);
            errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("accept_the_terms_first");
            return;
        }

        // The upload starts only inside the callback, so adId is set before Upload reads it; on
        // iOS Upload overwrites it anyway.
        Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) =>
        {
            adId = advertisingId;

            Debug.Log("advertisingId " + advertisingId + " " + trackingEnabled + " " + error);
            StartCoroutine(Upload());
        });
    }

    public bool IsEmail()
    {
        return Regex.IsMatch(emailText.text, @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
    }

    private IEnumerator Upload()
    {
        WWWForm form = new WWWForm();

        string idType = "com.driveaheadgame.adid";

        // On iPhone the identifier comes from the device instead of the callback; with tracking
        // off, "none" is sent and the id type changes.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            idType = "com.driveaheadgame.idfa";

            if (UnityEngine.iOS.Device.advertisingTrackingEnabled)
            {
                adId = UnityEngine.iOS.Device.advertisingIdentifier;
            }
            else
            {
                adId = "none";
                idType = "com.driveaheadgame.idfv";
            }
        }

        form.AddField("email", emailText.text);
        form.AddField("requestType", requestType);
        form.AddField("adId", adId);
        form.AddField("idType", idType);

        // The using block disposes the request after the response or error has been logged.
        using (UnityWebRequest webRequest = UnityWebRequest.Post(Settings.GetRegulationsURL(), form))
        {
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.LogError(GetType().Name + " " + webRequest.error);
            }
            else
            {
                Debug.Log(GetType().Name + " " + webRequest.downloadHandler.text);
            }
        }
    }

    public void OnClickDataRetrieve()
    {
        checkmarkDataRetrieve.SetActive(true);
        checkmarkDataErasure.SetActive(false);
        requestType = "retrieve";
    }

    public void OnClickDataErasure()
    {
        checkmarkDataRetrieve.SetActive(false);
        checkmarkDataErasure.SetActive(true);

        if (!DataCollectionSettings.IsDataRemovalRequested)
        {
            requestType = "erasure";
        }
        else
        {
            // Choosing erasure after a removal was already requested sends a cancellation instead.
            requestType = "cancelErasure";
        }
    }

    public void OnClickIUnderstood()
    {
        // Flips the checkmark from its current hierarchy state, which SendRequest later reads.
        checkmarkUnderstood.SetActive(!checkmarkUnderstood.activeInHierarchy);
    }
}
