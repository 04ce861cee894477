/*
 * Runs the asset-bundle update screen and its progress display. UpdateProcess is the entry point:
 * it asks the AssetBundleManager whether a download is needed and, if so, shows this object and
 * starts DoUpdate. DoUpdate starts two coroutines. GetDataFromServer fills the progress bar and
 * file-count label, and _Processing spins an indicator. DoUpdate then polls the manager's
 * IsVersionChecked until it returns true. Setting m_bIsUpdateDone is the signal that ends the
 * spinner loop.
 */
using UnityEngine;
using System.Collections;

public class DownLoadUpdate : MonoBehaviour
{
    /// <summary>
    /// Becomes true only after the manager reports its version check finished; it also ends the
    /// _Processing loop.
    /// </summary>
    public bool m_bIsUpdateDone;

    bool m_bIsUpdateNow;            // 업데이트 여부

    UISprite m_pProgressBar;
    UILabel m_pPercentage;
    Transform m_pTransform_Processing;
    UISprite m_pSprite_Processing;

    AssetBundleManager m_pAssetBundleManager;
    void Start()
    {
    }

    void Update()
    {
    }
    bool CheckServerForUpdate()
    {
        /*
         * 버전 체크하기
         */

        return m_pAssetBundleManager.GetIsDownload();
    }
    public void UpdateProcess(AssetBundleManager pAssetBundleManager)
    {
        m_pAssetBundleManager = pAssetBundleManager;
        // When no download is needed, nothing is shown or started and m_bIsUpdateDone is left
        // unchanged.
        if (CheckServerForUpdate())
        {
            gameObject.transform.gameObject.SetActive(true);
            m_bIsUpdateNow = true;
            StartCoroutine(DoUpdate());
        }
    }

    IEnumerator DoUpdate()
    {
        /*
         * 번들 다운로드하기
         */
        StartCoroutine(GetDataFromServer());
        // The order matters. StartCoroutine runs GetDataFromServer up to its first yield, which
        // assigns m_pSprite_Processing before _Processing first uses it.
        StartCoroutine(_Processing());
        while (!m_pAssetBundleManager.IsVersionChecked())
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        Debug.Log("Download Done!!");
        m_bIsUpdateDone = true;
    }

    IEnumerator GetDataFromServer()
    {
        float fAmount = 0f;
        m_pPercentage = transform.Find("Label_Progress").GetComponent<UILabel>();
        m_pTransform_Processing = transform.Find("Transform_Processing/Sprite_ProgressBar_Front");
        m_pProgressBar = m_pTransform_Processing.GetComponent<UISprite>();
        m_pSprite_Processing = transform.Find("Processing/Sprite_Progress").GetComponent<UISprite>();

        m_pTransform_Processing.localScale = new Vector3(0f, 1f, 1f);
        while (!m_pAssetBundleManager.IsVersionChecked())
        {
            /*
             * 버전 체크가 완료됐는지 확인
             */
            fAmount = m_pAssetBundleManager.GetDownloadPer();
            // The bar's x scale takes the manager's value directly. For example, 0.5 draws it at
            // half width.
            m_pTransform_Processing.localScale = new Vector3(fAmount, 1f, 1f);
            // Shows the current and total file counts, such as "3 / 10", wrapped in NGUI colour
            // tags.
            m_pPercentage.text = string.Format("[000000]{0} / {1}[FFFFFF]",
                                               m_pAssetBundleManager.GetNowFileNum(), m_pAssetBundleManager.GetAllFileNum());
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pTransform_Processing.localScale = new Vector3(1f, 1f, 1f);

        yield return StartCoroutine(RUtil._WaitForSecound(1f));

        m_bIsUpdateNow = false;
    }

    IEnumerator _Processing()
    {
        float fDt = 0.0f;
        float fEt = 1.5f;
        while (!m_bIsUpdateDone)
        {
            // Rotation is reset every frame, so the angle is absolute rather than accumulated. At
            // fDt 0.75 it is -180 degrees, which gives one full turn every 1.5 s.
            m_pSprite_Processing.transform.localRotation = Quaternion.identity;
            m_pSprite_Processing.transform.Rotate(new Vector3(0f, 0f, -360f * fDt / fEt));
            yield return new WaitForEndOfFrame();
            // 시간 누적
            fDt += Time.deltaTime;
            if (fDt > fEt)
            {
                fDt = 0f;
            }
        }
    }
}
