/*
 * Starts the world shop's transition animations through a singleton. For each AnimationLevel it
 * plays named clips on the category, subcategory, item, item-card or sell-card Animation
 * components held by USWorldShopManager.Instance. Before a clip it activates the carousel that
 * needs it. It also turns the scroller handler and subcategories on or off, and plays mapped
 * sounds for card zoom and sell-card smoke. AnyAnimationIsPlayed lets callers check whether the
 * three carousel clips are still running before starting another transition.
 */
using UnityEngine;

public class USWorldShopAnimationManager
{
    //Singleton
    static public readonly USWorldShopAnimationManager Instance = new USWorldShopAnimationManager();
    /// <summary>
    /// The private constructor stops other classes creating instances, so Instance is the one
    /// shared object.
    /// </summary>
    private USWorldShopAnimationManager()
    { }

    public enum AnimationLevel { 
        AnimSmokeIn, AnimSmokeOut,
        AnimCardZoomIn, AnimCardZoomOut,
        AnimCategoryIn,
        AnimSubcategoryIn,
        AnimCarouselNormalIn,
        AnimCarouselNormalOut,
        AnimNewAndSaleInFromCategory,
        AnimNewAndSaleInFromSubcategory,
        AnimNewAndSaleOutToNormalCategory,
        AnimItemsOutToNewAndSale }
    
    /// <summary>
    /// PlayAnimationLevel neither reads nor writes this field, so callers that track the active
    /// transition set it themselves.
    /// </summary>
    public AnimationLevel currentAnimation;
    
    /// <summary>
    /// Starts the clips for one transition and returns without waiting for them to end; callers can
    /// poll AnyAnimationIsPlayed. Every enum value has a case, and a value outside the enum does
    /// nothing.
    /// </summary>
    public void PlayAnimationLevel(AnimationLevel pCurrentLevel)
    {
        switch (pCurrentLevel)
        {
            ///////////////////////////////////////////////////////////CATEGORY ANIMATION
            case AnimationLevel.AnimCategoryIn:
                // The carousel and its children are activated before Play so the clip can run on
                // them; this step is skipped when the carousel is already active.
                if (!USWorldShopManager.Instance.carouselCategory.active)
                    USWorldShopManager.Instance.carouselCategory.SetActiveRecursively(true);

                USWorldShopManager.Instance.animationCategory.Play("WS_Carousel_Up0");
                break;
            ///////////////////////////////////////////////////////////SUBCATEGORY ANIMATION
            case AnimationLevel.AnimSubcategoryIn:
                // Showing subcategories also moves the category carousel on one step. The category
                // clips stack as Up0 for categories, Up1 here and Up2 when items appear.
                USWorldShopManager.Instance.animationCategory.Play("WS_Carousel_Up1");
                
                if (!USWorldShopManager.Instance.carouselSubcategory.active)
                    USWorldShopManager.Instance.carouselSubcategory.SetActiveRecursively(true);
                    
                USWorldShopManager.Instance.animationSubcategory.Play("WS_Carousel_Up0");
                break;
            ///////////////////////////////////////////////////////////NORMAL CAROUSEL ANIMATION
            case AnimationLevel.AnimCarouselNormalIn:
                USWorldShopManager.Instance.animationCategory.Play("WS_Carousel_Up2");
                USWorldShopManager.Instance.animationSubcategory.Play("WS_Carousel_Up1");
                
                if (!USWorldShopManager.Instance.carouselItem.active)
                    USWorldShopManager.Instance.carouselItem.SetActiveRecursively(true);
                    
                USWorldShopManager.Instance.animationItem.Play("WS_Items_Up0");
                
                // The scroller handler is switched on only after the item carousel is active and
                // its clip has started; the Out cases switch it off again.
                USWorldShopManager.Instance.scrollerHandler.ActivateAll();
                break;
            // Out mirrors In clip by clip: Dn2, Dn1 and Dn0 match Up2, Up1 and Up0. The carousels
            // are left active.
            case AnimationLevel.AnimCarouselNormalOut:
                USWorldShopManager.Instance.animationCategory.Play("WS_Carousel_Dn2");
                USWorldShopManager.Instance.animationSubcategory.Play("WS_Carousel_Dn1");
                USWorldShopManager.Instance.animationItem.Play("WS_Items_Dn0");
                USWorldShopManager.Instance.scrollerHandler.DeactivateAll();
                break;
            ///////////////////////////////////////////////////////////NEW AND SALE ANIMATION
            // IN
            case AnimationLevel.AnimNewAndSaleInFromCategory:
                USWorldShopManager.Instance.animationCategory.Play("WS_Carousel_Up1");
                if (!USWorldShopManager.Instance.carouselItem.active)
                    USWorldShopManager.Instance.carouselItem.SetActiveRecursively(true);
                
                // Going from category straight to new and sale skips subcategories, so they are
                // disabled and not animated in, while the category carousel takes its Up1
                // position.
                USWorldShopManager.Instance.DisableSubCategories();
                USWorldShopManager.Instance.animationItem.Play("WS_Items_Up0");
                USWorldShopManager.Instance.scrollerHandler.ActivateAll();
                break;
            case AnimationLevel.AnimNewAndSaleInFromSubcategory:
                if (!USWorldShopManager.Instance.carouselSubcategory.active)
                    USWorldShopManager.Instance.carouselSubcategory.SetActiveRecursively(true);
                
                // The subcategory carousel plays Dn0 to leave while the items rise with Up0; the
                // category carousel is not touched here.
                USWorldShopManager.Instance.animationSubcategory.Play("WS_Carousel_Dn0");
                
                if (!USWorldShopManager.Instance.carouselItem.active)
                    USWorldShopManager.Instance.carouselItem.SetActiveRecursively(true);
                  
                USWorldShopManager.Instance.animationItem.Play("WS_Items_Up0");
                
                USWorldShopManager.Instance.scrollerHandler.ActivateAll();  
                break;
                
            //OUT
            case AnimationLevel.AnimNewAndSaleOutToNormalCategory:
                if (!USWorldShopManager.Instance.carouselSubcategory.active)
                    USWorldShopManager.Instance.carouselSubcategory.SetActiveRecursively(true);
                
                // Subcategories are enabled again before their Up0 clip so the carousel shows them
                // as it rises; this undoes DisableSubCategories from the new-and-sale cases.
                USWorldShopManager.Instance.ActivateSubCategories();
                
                USWorldShopManager.Instance.animationSubcategory.Play("WS_Carousel_Up0");
                
                if (!USWorldShopManager.Instance.carouselItem.active)
                    USWorldShopManager.Instance.carouselItem.SetActiveRecursively(true);
                
                USWorldShopManager.Instance.animationItem.Play("WS_Items_Dn0");
                
                USWorldShopManager.Instance.scrollerHandler.DeactivateAll();
                break;
            // Only the category and subcategory carousels move here; the item carousel and
            // scroller handler keep their state.
            case AnimationLevel.AnimItemsOutToNewAndSale:
                USWorldShopManager.Instance.animationCategory.Play("WS_Carousel_Dn2");
                
                if (!USWorldShopManager.Instance.carouselSubcategory.active)
                    USWorldShopManager.Instance.carouselSubcategory.SetActiveRecursively(true);
                
                USWorldShopManager.Instance.DisableSubCategories();
                USWorldShopManager.Instance.animationSubcategory.Play("WS_Carousel_Dn0");
                break;
            ///////////////////////////////////////////////////////////ZOOM ITEM ANIMATION
            case AnimationLevel.AnimCardZoomOut:
                // ZoomOut sets itemPreviewSelected to true and ZoomIn sets it to false, so the
                // zoom-out clip opens the item preview, matching its expand sound.
                USWorldShopManager.Instance.itemPreviewSelected = true;
                // The card Animation is looked up again from itemGameObjects at currentItemID and
                // cached in animationItemCard; currentItemID must be a valid index into
                // itemGameObjects.
                USWorldShopManager.Instance.animationItemCard = USWorldShopManager.Instance.itemGameObjects[USWorldShopManager.Instance.currentItemID].GetComponentInChildren(typeof(Animation)) as Animation;
                
                USWorldShopManager.Instance.animationItemCard.Play("WS_Card_ZoomOut");
                SoundManager.Instance.PlayMapped("WorldShopItemExpand:onMouseClick", SoundManager.VolumeSource.Sounds, null);

                break;
            case AnimationLevel.AnimCardZoomIn:
                USWorldShopManager.Instance.itemPreviewSelected = false;
                USWorldShopManager.Instance.animationItemCard = USWorldShopManager.Instance.itemGameObjects[USWorldShopManager.Instance.currentItemID].GetComponentInChildren(typeof(Animation)) as Animation;
                
                USWorldShopManager.Instance.animationItemCard.Play("WS_Card_ZoomIn");
                SoundManager.Instance.PlayMapped("WorldShopItemRetract:onMouseClick", SoundManager.VolumeSource.Sounds, null);
                break;
            case AnimationLevel.AnimSmokeIn:
                // The smoke cases use only the sell card's Animation and a sound; they change no
                // carousel, scroller or preview flag.
                USWorldShopManager.Instance.animationSellCard.Play("WS_Card_SmokeIN");
                SoundManager.Instance.PlayMapped("SellItemOpen:onMouseClick", SoundManager.VolumeSource.Sounds, null);
                break;
            case AnimationLevel.AnimSmokeOut:
                USWorldShopManager.Instance.animationSellCard.Play("WS_Card_SmokeOUT");
                SoundManager.Instance.PlayMapped("SellItemClose:onMouseClick", SoundManager.VolumeSource.Sounds, null);
                break;
        }
    }
    
    /// <summary>
    /// Returns false only when none of the category, subcategory and item carousel clips is
    /// playing. Card and sell-card animations are not checked, so a running zoom or smoke clip
    /// still gives false.
    /// </summary>
    public bool AnyAnimationIsPlayed()
    {
        if (!USWorldShopManager.Instance.animationCategory.isPlaying
            && !USWorldShopManager.Instance.animationSubcategory.isPlaying
            && !USWorldShopManager.Instance.animationItem.isPlaying)
            return false;
        
        return true;
    }

}
