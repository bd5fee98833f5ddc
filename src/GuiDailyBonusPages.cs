/*
 * Builds the row of page dots and keeps one of them selected. Init clones one dot per page and
 * gives it its index. A click on any dot selects that dot, then raises OnPageClick with its index.
 */
using System;
using CustomTools.Extensions.Core.Action;
using CustomTools.Extensions.Core.Array;
using UnityEngine;

public class GuiDailyBonusPages : MonoBehaviour
{
    [SerializeField] private GuiBonusPageView pageTemplate;

    [SerializeField] private Transform pagesContent;

    /// <summary>
    /// Starts empty; ArrayExtensions.Add grows it one dot at a time.
    /// </summary>
    private GuiBonusPageView[] pages = new GuiBonusPageView[0];
    
    public event Action<int> OnPageClick;

    public void Init(int pagesCount, int currentPage)
    {
        for (int i = 0; i < pagesCount; i++)
        {
            var page = Instantiate(pageTemplate);
            // Passing false keeps the clone's local layout instead of preserving its world
            // position.
            page.transform.SetParent(pagesContent, false);
            page.Init(i);
            page.OnClick += OnPageClicked;
            ArrayExtensions.Add(ref pages, page);
        }
        
        UpdatePage(currentPage);
    }
    
    public void UpdatePage(int page)
    {
        // Every other dot is set to unselected first, so only one dot ends up selected.
        for (int i = 0; i < pages.Length; i++)
        {
            if (i != page)
            {
                pages[i].UpdateSelect(false);
            }
        }

        // Callers pass an index from 0 to pages.Length - 1.
        if (pages[page] != null)
        {
            pages[page].UpdateSelect(true);
        }
    }

    private void OnPageClicked(int page)
    {
        UpdatePage(page);
        
        OnPageClick.SafeInvoke(page);
    }
}
