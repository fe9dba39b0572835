/*
 * Holds the newspaper entries and player ranking assigned by other code, and downloads each
 * entry's two images from the CDN on demand. The two coroutines are started by a caller. Each one
 * caches the downloaded texture on the entry and keeps a loading flag true while its request is in
 * flight. Awake sets Instance so that callers, including GetNewspaperReward, reach the live
 * component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Manager class for viewing newspaper worldwide
/// </summary>
public class NewspaperManager : MonoBehaviour
{
    public enum NewsType
    {
        Standard,
        Payment
    }


    public class NewspaperEntry
    {
        public int ID;
        public int PageID;
        public int Coins;
        public int Money;
        public string Header01;
        public string Header02;
        public string Text;
        public string ImagePath01;
        public string ImagePath02;
        /// <summary>
        /// Cached downloads that stay null until the matching coroutine succeeds, which also tells
        /// the coroutine whether to fetch again.
        /// </summary>
        public Texture2D LoadedTexture01;
        public Texture2D LoadedTexture02;
        public NewsType Type;
        public int Layout;
        public bool PickedUpReward;
    }
    public class PonyPlayerRank
    {
        public string Name;
        public int Rank;
        public int Points;
    }

    public static int NewsCount;

    /// <summary>
    /// Instance of manager
    /// </summary>
    public static NewspaperManager Instance;
    /// <summary>
    ///Possible news information
    /// </summary>
    public List<NewspaperEntry> News { get; set; }

    public List<PonyPlayerRank> Ranking { get; set; }

    /// <summary>
    /// True only while the matching coroutine runs, because every exit path sets it back to false.
    /// </summary>
    public bool IsLoadingTexture01;
    public bool IsLoadingTexture02;


    private void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
        if (GameManager.ActualVisitedFriendID.HasValue)
        {
            return;
        }
    }

    /// <summary>
    /// Downloads the newspaper image
    /// </summary>
    /// <param name="newsEntry">Image to download</param>
    public IEnumerator ShowTexture01Coroutine(NewspaperEntry newsEntry)
    {
        IsLoadingTexture01 = true;
        // A cached texture skips the request. A failed download leaves the field null, so a later
        // call retries.
        if (newsEntry.LoadedTexture01 == null)
        {
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(NetworkManager.BaseCdnUrl + newsEntry.ImagePath01);
            // The loading flag stays true across this wait, so callers can poll it each frame.
            yield return www.SendWebRequest();
            if ((www.error == null) && (((DownloadHandlerTexture)www.downloadHandler).texture != null))
            {
                newsEntry.LoadedTexture01 = ((DownloadHandlerTexture)www.downloadHandler).texture;
                IsLoadingTexture01 = false;
            }
            else
            {
                IsLoadingTexture01 = false;
                yield break;
            }
        }
        else
        {
            IsLoadingTexture01 = false;
            yield break;
        }
    }

    /// <summary>
    /// Downloads the newspaper image
    /// </summary>
    /// <param name="newsEntry">Image to download</param>
    public IEnumerator ShowTexture02Coroutine(NewspaperEntry newsEntry)
    {
        IsLoadingTexture02 = true;
        // Same flow as ShowTexture01Coroutine, using the second image path and texture.
        if (newsEntry.LoadedTexture02 == null)
        {
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(NetworkManager.BaseCdnUrl + newsEntry.ImagePath02);
            yield return www.SendWebRequest();
            if ((www.error == null) && (((DownloadHandlerTexture)www.downloadHandler).texture != null))
            {
                newsEntry.LoadedTexture02 = ((DownloadHandlerTexture)www.downloadHandler).texture;
                IsLoadingTexture02 = false;
            }
            else
            {
                IsLoadingTexture02 = false;
                yield break;
            }
        }
        else
        {
            IsLoadingTexture02 = false;
            yield break;
        }
    }

    public void GetNewspaperReward()
    {
        // GUINewspaper.currentPage counts from 1, so page 1 claims the reward of News[0].
        NetworkRequests.GetNewspaperReward(Instance.News[GUINewspaper.currentPage - 1].ID);
    }

    public void SetRanking(List<PonyPlayerRank> ranks)
    {
        Ranking = ranks;
    }
}
