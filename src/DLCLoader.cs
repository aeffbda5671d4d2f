using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Base for loaders that fetch each URL in the parameter map in turn, retry the whole set of URLs,
/// then destroy their own object. Subclasses set _isRetryLoad or _isBreakPackRequest from within
/// DoAfterLoadingItem.
/// </summary>
public abstract class DLCLoader : MonoBehaviour
{
    [Serializable]

    public enum LoadingState
    {
        None,
        Init,
        Ready,
        Run,
        Wait,
        Finalize,
        Stop,
    }

    [Serializable]
    public enum ActionState
    {
        None,
        BeforeBreak,
        BeforeDone,
        BeforeFailure,
        AfterBreak,
        AfterDone,
        AfterFailure,
    }

    public static void RunLoader<T>(Dictionary<string, string> loaderParams,
      float waitAfterComplete = 0.2f,
      int maxRetryLoadCount = 5,
      float waitAfterWWWerror = 5.0f,
      float waitBeforeComplete = 0.0f,
      float waitBetweenRequest = 0.0f)
      where T : DLCLoader
    {

        // The parameters are put on the object before the loader component is added, because Start
        // reads them from DLCParams.
        GameObject gameObject = new GameObject("_auto_" + typeof(T).Name, typeof(DLCParams));
        DLCParams cmp = gameObject.GetComponent<DLCParams>();

        if (cmp)
        {
                // Without this, switching scenes would destroy the loader while it is in the
                // middle of a download.
                DontDestroyOnLoad(cmp.gameObject);  // prevent dlc loader to be destroyed on scene switching

                cmp.loaderParams = loaderParams;
            cmp.waitAfterComplete = waitAfterComplete;
            cmp.maxRetryLoadCount = maxRetryLoadCount;
            cmp.waitAfterWWWerror = waitAfterWWWerror;
            cmp.waitBeforeComplete = waitBeforeComplete;
            cmp.waitBetweenRequest = waitBetweenRequest;


            gameObject.AddComponent<T>();
        }

    }
    protected Dictionary<string, string> _loaderParams;
    protected bool _isBreakPackRequest = false;
    protected bool _isRetryLoad = false;

    private int _retryLoadCount = 0;
    private int _maxRetryLoadCount = 1;
    private float _waitAfterWWWerror = 5.0f;
    private float _waitBeforeComplete = 0.0f;
    private float _waitAfterComplete = 0.2f;

    private float _waitBetweenRequest = 0.0f;

    IEnumerator MakeRequest(string key, string uri)
    {
        WWW www = new WWW(uri);
        www.threadPriority = ThreadPriority.Low;

        // The item callback runs even when the request fails. The delay between requests only
        // happens after a success, and only when it is at least 0.05 seconds.
        yield return www;

        DoAfterLoadingItem(key, www);

        //check if there was some error. if there was no error then we perform our delay
        if (string.IsNullOrEmpty(www.error))
        {
            if (_waitBetweenRequest >= 0.05f)
                yield return new WaitForSeconds(_waitBetweenRequest);
        }

        www.Dispose();
        yield break;
    }

    virtual protected void DoBeforeLoadingPackage()
    {

    }

    virtual protected void DoBeforeRetryLoadingPackage()
    {

    }

    virtual protected void DoAfterLoadingItem(string key, WWW www)
    {

    }

    virtual protected void DoAfterLoadingPackage()
    {

    }
    IEnumerator Start()
    {
        //check for internet connection before running auto loader
        //if we have no internet detected, we don't run the loader and just destroy it
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Destroy(this.gameObject);
            yield break;
        }

        //------------hande params---------
        DLCParams cmp = this.gameObject.GetComponent<DLCParams>();

        if (cmp)
        {
            _loaderParams = cmp.loaderParams;
            _waitBeforeComplete = cmp.waitBeforeComplete;
            _maxRetryLoadCount = cmp.maxRetryLoadCount;
            _waitAfterWWWerror = cmp.waitAfterWWWerror;
            _waitAfterComplete = cmp.waitAfterComplete;
            _waitBetweenRequest = cmp.waitBetweenRequest;
        }

        _retryLoadCount = 0;

        DoBeforeLoadingPackage();

        //----------end of hande params-------
        bool isRetry = false;

        //check if we need to retry loading the thing if the load failed
        //if we need to retry we do it in this cycle
        do
        {
            _isRetryLoad = false;
            _isBreakPackRequest = false;

            // The count goes up before each pass, so maxRetryLoadCount is the total number of
            // passes, not the number of retries. For example, 5 means 1 first pass plus 4 retries.
            _retryLoadCount++;

            if (_loaderParams == null)
                break;

            foreach (KeyValuePair<string, string> item in _loaderParams)
            {
                // The nested coroutine is stepped by hand, so its yields take effect inside this
                // one without starting a new coroutine.
                IEnumerator request = MakeRequest(item.Key, item.Value);
                while (request.MoveNext())
                    yield return request.Current;

                if (_isBreakPackRequest || _isRetryLoad)
                    break;
            }

            //await for the end of fram to prevent freeze on startup
            yield return new WaitForEndOfFrame();

            //check if we need to retry
            isRetry = _isRetryLoad && _retryLoadCount < _maxRetryLoadCount;

            if (isRetry)
            {
                DoBeforeRetryLoadingPackage();

                //delay before retry
                yield return new WaitForSeconds(_waitAfterWWWerror);
            }
        }
        while (isRetry);

        if (_waitBeforeComplete > 0.0f)
            yield return new WaitForSeconds(_waitBeforeComplete);

        DoAfterLoadingPackage();

        //------------hande params---------
        if (_waitAfterComplete > 0.0f)
            GameObject.Destroy(this.gameObject, _waitAfterComplete);
        else
            GameObject.Destroy(this.gameObject);

        yield break;
    }
}
