/*
 * Fills a tutorial page layout from a TutorialVO. Render either uses the given view as the page
 * root or inflates a layout resource into it. RenderPage then picks, by ContentType, which text
 * views receive the VO's texts, which are hidden, which image is shown and which color scheme
 * applies. The text setters skip null values and missing views. HideTextView and
 * SetTextViewVerticalScroll, in contrast, require their id to be present in the layout.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Models.VO.Tutorial;
using Talvetix.IPS.Droid.Contracts.Factories;
using Talvetix.IPS.Droid.Extensions;

namespace Talvetix.IPS.Droid.Renderers
{
    /// <summary>
    /// Tutorial renderer.
    /// </summary>
    public class TutorialRenderer : ITutorialRenderer
    {
        /// <summary>
        /// Context of the most recently rendered view; SetImage decodes drawables with it, so a
        /// reused renderer always uses the latest one.
        /// </summary>
        Context _context;


        /// <summary>
        /// Initializes a new instance of the <see cref="T:Talvetix.IPS.Droid.Renderers.TutorialRenderer"/> class.
        /// </summary>
        public TutorialRenderer()
        {
        }

        /// <summary>
        /// Renders into the view that is passed in. Both overloads set _context, which SetImage
        /// decodes drawables with.
        /// </summary>
        public virtual void Render(View view, TutorialVO tutorialVO)
        {
            _context = view.Context;
            RenderPage(view, tutorialVO);
        }

        public virtual void Render(View view, TutorialVO tutorialVO, int layout)
        {
            _context = view.Context;
            var layoutInflater = (LayoutInflater)view.Context.GetSystemService(Context.LayoutInflaterService);

            // Inflating with a root attaches the layout to view and returns view itself, so
            // RenderPage searches view's whole tree. The view must be a ViewGroup or the cast
            // throws.
            RenderPage(layoutInflater.Inflate(layout, (ViewGroup)view), tutorialVO);
        }

        private void RenderPage(View root, TutorialVO tutorialVO)
        {
            // A ContentType with no case here leaves the page exactly as the layout defines it.
            switch (tutorialVO.ContentType)
            {
                // Content shows SubHeader, SubTitle and Instructions, hides the second middle
                // phrase, labels the button with Title and uses the white scheme.
                case TutorialContentType.Content:

                    SetText(root, Resource.Id.peMiddlePhrase, tutorialVO.SubHeader);
                    SetText(root, Resource.Id.peExplanation, tutorialVO.SubTitle);
                    SetText(root, Resource.Id.peInstructions, tutorialVO.Instructions);
                    HideTextView(root, Resource.Id.peMiddlePhrase2);

                    SetButtonText(root, Resource.Id.peNavigationButton, tutorialVO.Title);
                    SetStyles(root, TutorialContentType.Content);
                    break;

                // Only the instructions stay visible, and they scroll vertically inside their
                // TextView.
                case TutorialContentType.Instructions:
                    HideTextView(root, Resource.Id.peMiddlePhrase);
                    HideTextView(root, Resource.Id.peMiddlePhrase2);
                    HideTextView(root, Resource.Id.peExplanation);

                    SetText(root, Resource.Id.peInstructions, tutorialVO.Instructions);
                    SetTextViewVerticalScroll(root, Resource.Id.peInstructions);

                    SetButtonText(root, Resource.Id.peNavigationButton, tutorialVO.Title);
                    SetStyles(root, TutorialContentType.Instructions);
                    break;

                // Reminder puts Title in the explanation slot and sets an image. It changes no
                // visibility, button text or styles, so those keep the layout's values.
                case TutorialContentType.Reminder:
                    SetText(root, Resource.Id.peExplanation, tutorialVO.Title);
                    SetText(root, Resource.Id.peInstructions, tutorialVO.Instructions);
                    SetImage(root, Resource.Id.pePictureWarning, tutorialVO.Image);
                    break;
                // Success shows SubHeader in the second middle phrase and takes the blue scheme
                // from the else branch of SetStyles.
                case TutorialContentType.Success:
                    HideTextView(root, Resource.Id.peExplanation);
                    SetText(root, Resource.Id.peMiddlePhrase2, tutorialVO.SubHeader);
                    SetText(root, Resource.Id.peInstructions, tutorialVO.Instructions);
                    SetButtonText(root, Resource.Id.peNavigationButton, tutorialVO.Title);
                    HideTextView(root, Resource.Id.peMiddlePhrase);
                    SetStyles(root, TutorialContentType.Success);

                    break;
            }
        }

        private void SetTextViewVerticalScroll(View root, int id)
        {
            root.FindViewById<TextView>(id).MovementMethod = new ScrollingMovementMethod();
        }

        /// <summary>
        /// There is no null check here, unlike SetText, so the layout must contain this id.
        /// </summary>
        private void HideTextView(View root, int id)
        {
            root.FindViewById<TextView>(id).Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// A null value leaves the text the layout already holds.
        /// </summary>
        private void SetText(View root, int id, string value)
        {
            if (value != null)
            {
                var view = root.FindViewById<TextView>(id);
                if (view != null)
                {
                    view.Text = value;
                }
            }
        }

        private void SetButtonText(View root, int id, string value)
        {
            if (value != null)
            {
                var view = root.FindViewById<Button>(id);
                if (view != null)
                {
                    view.Text = value;
                }
            }
        }

        /// <summary>
        /// A missing image view or an unlisted enum value leaves the page unchanged.
        /// </summary>
        private void SetImage(View root, int id, TutorialImageEnum image)
        {
            var view = root.FindViewById<ImageView>(id);
            if (view == null)
            {
                return;
            }

            switch (image)
            {
                case TutorialImageEnum.Upgrade:
                    // A sample size of 1 decodes each drawable at full resolution, without
                    // downsampling.
                    view.SetBitmapInImage(_context, Resource.Drawable.imgUpgrade, 1);
                    break;
                case TutorialImageEnum.BankStorage:
                    view.SetBitmapInImage(_context, Resource.Drawable.bankstorage, 1);
                    break;
                case TutorialImageEnum.ContinueTutorial:
                    view.SetBitmapInImage(_context, Resource.Drawable.greenArrowUp, 1);
                    break;
                case TutorialImageEnum.MagicEgg:
                    view.SetBitmapInImage(_context, Resource.Drawable.imgEgg, 1);
                    break;
                case TutorialImageEnum.NewQuest:
                    view.SetBitmapInImage(_context, Resource.Drawable.iconNewQuest, 1);
                    break;
                case TutorialImageEnum.Quest:
                    view.SetBitmapInImage(_context, Resource.Drawable.imgQuest, 1);
                    break;
                case TutorialImageEnum.ReturnIndicator:
                    view.SetBitmapInImage(_context, Resource.Drawable.redArrowRight, 1);
                    break;
                case TutorialImageEnum.Store:
                    view.SetBitmapInImage(_context, Resource.Drawable.imgStore, 1);
                    break;
                case TutorialImageEnum.Skill:
                    view.SetBitmapInImage(_context, Resource.Drawable.skillpoint, 1);
                    break;
                case TutorialImageEnum.Success:
                    view.SetBitmapInImage(_context, Resource.Drawable.checkBtn, 1);
                    break;
                // Quests shares the check drawable with Success.
                case TutorialImageEnum.Quests:
                    view.SetBitmapInImage(_context, Resource.Drawable.checkBtn, 1);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Content and Instructions get a white background with blue1 button text on the standard
        /// button background. Every other type passed in, here Success, gets a blue1 background
        /// with white text and the reminder button background. The text color applies to the
        /// navigation button only.
        /// </summary>
        private void SetStyles(View root, TutorialContentType contentType)
        {
            // These zeros are always replaced, because exactly one branch below assigns all three.
            int background = 0;
            int navigationBackground = 0;
            int textColor = 0;

            if (contentType == TutorialContentType.Content)
            {
                background = Resource.Color.white;
                navigationBackground = Resource.Drawable.pop_up_button_background;
                textColor = Resource.Color.blue1;
            }
            else if (contentType == TutorialContentType.Instructions)
            {
                background = Resource.Color.white;
                navigationBackground = Resource.Drawable.pop_up_button_background;
                textColor = Resource.Color.blue1;
            }


            else
            {
                background = Resource.Color.blue1;
                navigationBackground = Resource.Drawable.pop_up_button_background_reminder;
                textColor = Resource.Color.white;
            }

            var layout = root.FindViewById<LinearLayout>(Resource.Id.peTutorialContent);
            if (layout != null)
            {
                layout.SetBackgroundResource(background);
            }

            var navigationButton = root.FindViewById<Button>(Resource.Id.peNavigationButton);
            if (navigationButton != null)
            {
                navigationButton.SetBackgroundResource(navigationBackground);
                // The color resource id is first resolved to an ARGB value through ContextCompat,
                // then wrapped in a Color.
                navigationButton.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(root.Context, textColor)));
            }
        }
    }
}
