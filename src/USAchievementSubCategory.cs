/*
 * Drives one subcategory entry in the achievements panel. It finds the sibling button and label
 * whose names end in mSubcategoryNumber, shows them, writes the name into the label and slides
 * both in. A click passes the category and subcategory names to AchievementsNotificationManager.
 * Setting SubcategoryName runs SetData right away, so mSubcategoryNumber must be assigned first,
 * and CategoryName should be set before the entry can be clicked.
 */
using UnityEngine;
    public class USAchievementSubcategory : UIScript 
    {
        private UIBitmapFont widgetSubcategoryName = null;
        private UIButton widgetSubcategoryButton = null;
        public USAchievementCategory mGridScript = null;
        public int mSubcategoryNumber = -1;
        
        private string mSubcategoryName;
        private string mCategoryName;
        
        internal string SubcategoryName
        {
            get { return this.mSubcategoryName; }
            // Every assignment reruns SetData. That looks up the widgets again and starts a new
            // tween each time.
            set { 
                this.mSubcategoryName = value;
                this.SetData();
            }
        }
        
        internal string CategoryName
        {
            get { return this.mCategoryName; }
            set { 
                this.mCategoryName = value;
            }
        }

        public override void OnInit()
        {
            // The owning category script is found on the parent widget, which is the same parent
            // SetData searches for its sibling widgets.
            mGridScript = owner.parent.GetScript<USAchievementCategory>();
        }
       
        public override void OnMouseClick( KeyCode key, Vector2 pos ) 
        {                
                AchievementsNotificationManager.Instance.SelectAchievementsSubcategory(mCategoryName, mSubcategoryName);
        }
        
        /// <summary>
        /// This overload takes a widget argument and forwards to the key-and-position version, so
        /// both click paths select the same subcategory.
        /// </summary>
        private void OnMouseClick( UIWidget widget, KeyCode key, Vector2 pos )    
        {
            this.OnMouseClick(key, pos);
        }
        
        public virtual void SetData()
        {
            // Widget names are built from the number. For example, number 2 looks up "BtnSubcat2"
            // and "Subcat Name2". With the default of -1 the names become "BtnSubcat-1" and
            // "Subcat Name-1".
            widgetSubcategoryButton = owner.parent.FindWidget("BtnSubcat"+mSubcategoryNumber.ToString()) as UIButton;
            if (widgetSubcategoryButton != null)
            {
               widgetSubcategoryButton.visible = true; 
            }
            
            widgetSubcategoryName = owner.parent.FindWidget("Subcat Name"+mSubcategoryNumber.ToString()) as UIBitmapFont;
            if (widgetSubcategoryName != null)
            {
                widgetSubcategoryName.visible = true; 
            }
            
            owner.visible = true;
          
            // An empty name is replaced in the field itself, so the getter and later clicks also
            // use "defaultName".
            if (string.IsNullOrEmpty(mSubcategoryName))
            {
                mSubcategoryName = "defaultName";
            }
          
            if (widgetSubcategoryName != null)
            {
                widgetSubcategoryName.SetChars(mSubcategoryName);
            }
            TweenIn();
        }
        
        private void TweenIn()
        {    
            if (widgetSubcategoryButton != null)
            {
                USTween tween = widgetSubcategoryButton.AddScript<USTween>();
                tween.tweenEdge.Set(UITweener.TweenEdgeTypes.kCenterBack);
                // Starts offset by the negative of the widget's current y and ends at zero offset.
                // The third argument grows with the number, for example 0.3 for number 0 and 0.9
                // for number 2, which staggers the entries.
                tween.Start(new Vector2(0 , -widgetSubcategoryButton.position.y), new Vector2(0, 0), 0.3f*(mSubcategoryNumber+1), TweenInterpolation.BackEaseIn, 0.0f, null);
            }  
            
            if (widgetSubcategoryName != null)
            {
                USTween nameTween = widgetSubcategoryName.AddScript<USTween>();
                nameTween.tweenEdge.Set(UITweener.TweenEdgeTypes.kCenterBack);
                nameTween.Start(new Vector2(0 , -widgetSubcategoryName.position.y), new Vector2(0, 0), 0.3f*(mSubcategoryNumber+1), TweenInterpolation.BackEaseIn, 0.0f, null);
            }                        
        }
    }    
