/*
 * Builds the store popup. Show subscribes to purchase results and adds a background, a scrolling
 * column with one button and status label per feature, and a back button. A feature button asks
 * the purchase manager to buy that product. A success sets the matching unlock flag and rebuilds
 * the column, and a failure raises a native alert. Close undoes all of this and raises
 * StoreScreenClosed, but keeps the scroller for the next Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the features that can be bought, each with whether it is unlocked; a touch on one buys it.
/// </summary>
public class StoreScreen : MonoBehaviour {
    /// <summary>
    /// These two arrays are parallel: entry i is both the product id and image suffix of the
    /// feature named at i, so both arrays must keep the same order and length.
    /// </summary>
    static readonly string[] FEATURE_PRODUCT_IDS = { "quick_spin", "autoplay", "max_bet" };
    static readonly string[] FEATURE_NAMES = { "Quick Spin", "Autoplay", "Max Bet" };

    public TLUIToolkit storeToolkit;

    public event EventHandler StoreScreenClosed;

    IIAPManager iapManager;
    INativeManager nativeManager;
    TLUIScrollableVerticalLayout scroller;
    TLUIText text;
    /// <summary>
    /// These are the parts Show makes outside the scroller, and Close destroys them. The feature
    /// buttons are the scroller's children instead, and the labels sit in their own list so
    /// RemoveFeatures can destroy them.
    /// </summary>
    readonly IList<TLUIObject> elements = new List<TLUIObject>();
    readonly IList<UITextInstance> labels = new List<UITextInstance>();

    public void Show(IIAPManager iapManager, INativeManager nativeManager) {
        GameModel.SharedInstance.GoogleAnalytics.LogScreen("Store");
        this.iapManager = iapManager;
        this.nativeManager = nativeManager;
        iapManager.PurchaseSucceeded += IAPManagerOnPurchaseSucceeded;
        iapManager.PurchaseFailed += IAPManagerOnPurchaseFailed;

        var backgroundSprite = storeToolkit.SpriteWithName("back_info.png", Constants.ZIndex.Popup);
        backgroundSprite.positionCenter();
        elements.Add(backgroundSprite);

        if (scroller == null) {
            scroller = new TLUIScrollableVerticalLayout(storeToolkit);
            scroller.setSize(Screen.width * 0.5f, Screen.height * 0.7f);
            scroller.positionFromTop(0.15f);
            scroller.zIndex = 5f;
        } else {
            // Close took the reused scroller off the touchables.
            storeToolkit.addToTouchables(scroller);
        }
        // A new text object is made on every showing, and the feature labels are its instances.
        text = new TLUIText(storeToolkit, "textFont45", "textFont45.png");
        ShowFeatures();

        var backButton = storeToolkit.ButtonWithName("btn_back.png", Constants.ZIndex.Popup, true);
        backButton.positionFromTopLeft(0.02f, 0.016f);
        backButton.onTouchUp += a => Close();
        elements.Add(backButton);
    }

    void ShowFeatures() {
        for (int i = 0; i < FEATURE_PRODUCT_IDS.Length; i++) {
            var productId = FEATURE_PRODUCT_IDS[i];
            var button = storeToolkit.ButtonWithName(string.Format("store_{0}.png", productId), Constants.ZIndex.Popup, true);
            // productId is declared inside the loop body, so each lambda captures its own id
            // rather than the last one.
            button.onTouchUp += a => iapManager.Purchase(productId);
            scroller.addChild(button);

            var status = IsUnlocked(productId) ? "unlocked" : "locked";
            // The label is parented to the button and centred on it, so it follows the button in
            // the scroller; its zIndex is one below the popup's.
            var label = text.addTextInstance(string.Format("{0}: {1}", FEATURE_NAMES[i], status), 0, 0, 1f);
            label.zIndex = Constants.ZIndex.Popup - 1;
            label.parentUIObject = button;
            label.positionCenter();
            labels.Add(label);
        }
    }

    void RemoveFeatures() {
        foreach (var label in labels) {
            label.destroy();
        }
        labels.Clear();
        scroller.RemoveAllChildren();
    }

    public void ScrollToFeatureProducts() {
        scroller.scrollTo(0, true);
    }

    void IAPManagerOnPurchaseSucceeded(object sender, EventArgs<string> e) {
        if (e.Data == "quick_spin") {
            MyPlayerPrefs.IsQuickSpinUnlocked = true;
        } else if (e.Data == "autoplay") {
            MyPlayerPrefs.IsAutoSpinUnlocked = true;
        } else if (e.Data == "max_bet") {
            MyPlayerPrefs.IsMaxBetUnlocked = true;
        }
        // Labels get their status text only when built, so the whole column is torn down and
        // rebuilt to show the new state. An id that matches no feature still causes the rebuild.
        RemoveFeatures();
        ShowFeatures();
    }

    void IAPManagerOnPurchaseFailed(object sender, EventArgs<string> e) {
        var name = FEATURE_NAMES[Array.IndexOf(FEATURE_PRODUCT_IDS, e.Data)];
        nativeManager.ShowAlert("Purchase Failed", string.Format("{0} was not bought and stays locked.", name));
    }

    static bool IsUnlocked(string productId) {
        if (productId == "quick_spin") {
            return MyPlayerPrefs.IsQuickSpinUnlocked;
        }
        // Any id other than quick_spin and autoplay reads the max bet flag.
        return productId == "autoplay" ? MyPlayerPrefs.IsAutoSpinUnlocked : MyPlayerPrefs.IsMaxBetUnlocked;
    }

    void Close() {
        // Detaching first means a purchase answer that arrives after closing neither rebuilds the
        // column nor shows an alert.
        iapManager.PurchaseSucceeded -= IAPManagerOnPurchaseSucceeded;
        iapManager.PurchaseFailed -= IAPManagerOnPurchaseFailed;
        RemoveFeatures();
        foreach (var element in elements) {
            element.destroy();
        }
        elements.Clear();
        storeToolkit.removeFromTouchables(scroller);

        StoreScreenClosed.Raise(this);
    }
}
