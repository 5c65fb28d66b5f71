/*
 * Drives a find-checkboxes sub-wizard for an auto OMR process and syncs its results back into the
 * process's zone collections. StartFindZones seeds a FindCheckboxesWizard from one
 * AutoOMRCollection and swaps it into the property viewer in place of the proxy. While it is
 * shown, the SelectedProperty setter and OnPropertyChanged decide when FindZones must run again.
 * FindZones detects checkboxes on the master form's first image, groups and names them, and
 * displays them as annotations. OnFinishWizard writes the wizard's values and zones back into the
 * proxy's OMRZoneCollection; OnCancelWizard only restores the proxy. The static proxy, collection
 * and pending-property fields tie these calls together, and the two zone collection types send
 * deletions and moves back here so groups and tokens stay consistent.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;
using System;
using System.Collections.Generic;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using System.Windows.Forms;
using Obnevio.UI.Viewer;

namespace Obnevio.QuickFields.Processes.Designers
{
    /// <summary>
    /// Designer for the auto OMR process. Its sub-wizard state lives partly in static fields, so
    /// only one find-regions session can be tracked at a time.
    /// </summary>
    public class AutoOMRItemDesigner : FormProcessDesigner
    {
        public AutoOMRItemDesigner()
        {

        }
        /// <summary>
        /// Proxy and collection being edited by the open sub-wizard. Both are set in StartFindZones
        /// and read by FindZones, OnFinishWizard, OnCancelWizard and the naming helpers.
        /// GetImageBounds needs currentProxy to be set.
        /// </summary>
        static AutoFindOMRProcessProxy currentProxy;
        static AutoOMRCollection currentCollection;
        /// <summary>
        /// Read-only bounding boxes, one per detected group. GenerateGroupAnnotations rebuilds them
        /// and RemoveAnnotations sets the field back to null.
        /// </summary>
        AutoOMRGroupZoneCollection groupAnnotations = null;
        /// <summary>
        /// Grouping mode in force when zones were last searched. The SelectedProperty setter
        /// compares it with the wizard's current mode to decide whether to search again.
        /// </summary>
        private OMRGroupingType startUseGrouping;
        /// <summary>
        /// True from StartFindZones until finish or cancel. While it is set, ViewSampleImage does
        /// nothing.
        /// </summary>
        bool startedWizard = false;
        /// <summary>
        /// One-shot pair: DefaultToPropertyWizard returns mainWasWizard once after the sub-wizard
        /// closes, then clears leavingWizard.
        /// </summary>
        bool mainWasWizard = false;
        bool leavingWizard = false;
        /// <summary>
        /// True once zones exist for the current search settings. Cleared by ResetZones and by a
        /// changed "Search" property, which forces a new search on the TokenValues page.
        /// </summary>
        bool doneSearch = false;
        /// <summary>
        /// Zones from the latest FindZones run, indexed the same way as the collection's groups.
        /// Null before any search and after RemoveAnnotations.
        /// </summary>
        AutoOMRCollectionZoneCollection newZones;
        /// <summary>
        /// Property name the getter hands out once after the sub-wizard closes, so the viewer
        /// returns to the zone collection.
        /// </summary>
        static string nextProperty = "";
        /// <summary>
        /// Position of the edited collection within the proxy's OMRZoneCollection. A negative value
        /// means a new collection that is appended on finish.
        /// </summary>
        int groupIndex;
        /// <summary>
        /// Most overrides switch behaviour on this: it is true only while the viewer's current item
        /// is the sub-wizard.
        /// </summary>
        public static bool IsInFindRegionsWizard
        {
            get
            {
                return BPManager.Instance.PropertyViewer.Item is FindCheckboxesWizard;
            }
        }
        /// <summary>
        /// Enabling or disabling an auto mark process goes through the proxy, which reports it as a
        /// change of its read-only state (followed by an open find-regions wizard).
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // Outside a proxy, for example while the sub-wizard is the item, the base flag is
                // set instead.
                AutoFindOMRProcessProxy proxy = this.Item as AutoFindOMRProcessProxy;
                if (proxy != null)
                    proxy.SetEnabled(value);
                else
                    base.Enabled = value;
            }
        }

        /// <summary>
        /// Inside the sub-wizard the cancel button is always offered, so the user can leave without
        /// writing anything back.
        /// </summary>
        public override bool AlwaysShowCancelInWizard
        {
            get
            {
                return IsInFindRegionsWizard || base.AlwaysShowCancelInWizard;
            }
        }

        /// <summary>
        /// Padding in image coordinates that GenerateGroupAnnotations adds around each group's
        /// bounding box.
        /// </summary>
        static int groupPadding = 4;
        public static int GroupPadding
        {
            get
            {
                return groupPadding;
            }
        }

        /// <summary>
        /// Inside the sub-wizard, the finish button is labelled as a return to the main process
        /// instead of a finish.
        /// </summary>
        public override string FinishText
        {
            get
            {
                if (IsInFindRegionsWizard)
                {
                    return Resources.FindRegionsWizardReturn;
                }
                return base.FinishText;
            }
        }

        /// <summary>
        /// Inside the sub-wizard, cancel is labelled as cancelling only the sub-wizard.
        /// </summary>
        public override string CancelText
        {
            get
            {
                if (IsInFindRegionsWizard)
                {
                    return Resources.CancelSubwizardText;
                }

                return base.CancelText;
            }
        }
        public override string SelectedProperty
        {
            get
            {
                // Once the sub-wizard is gone, the first read returns the pending nextProperty and
                // clears it. Later reads fall back to the base selection.
                if (FindCheckboxWizard == null && nextProperty != string.Empty)
                {
                    string result = nextProperty;
                    nextProperty = string.Empty;
                    return result;
                }
                return base.SelectedProperty;
            }
            set
            {
                // The base is updated first. Inside the sub-wizard, the page name then decides
                // what is shown: "Search" shows the search regions, and "TokenValues" shows the
                // detected zones. It re-runs FindZones if no search has been done or the grouping
                // mode changed since, for example IsMarked to MultipleChoice. Any other page hides
                // the zones.
                base.SelectedProperty = value;
                if (IsInFindRegionsWizard && BPManager.Instance.PropertyViewer != null)
                {
                    FindCheckboxesWizard wizard = FindCheckboxWizard;

                    if (value == "Search")
                    {
                        wizard.ShowingSearchRegions = true;
                    }
                    else
                    {
                        wizard.ShowingSearchRegions = false;
                    }

                    if (value == "TokenValues")
                    {
                        if (!doneSearch || FindCheckboxWizard.ExclusiveGroupMatch != startUseGrouping)
                        {
                            FindZones();
                        }
                        DisplayZones = true;
                    }
                    else
                    {
                        DisplayZones = false;
                    }

                    // The wizard and the property viewer are refreshed last, so they reflect the
                    // region and zone visibility set above.
                    wizard.RefreshZones();
                    if (BPManager.Instance.PropertyViewer != null)
                    {
                        BPManager.Instance.PropertyViewer.Load(false);
                    }
                }
            }
        }
        /// <summary>
        /// Forwards to the open sub-wizard. It does nothing when none is open.
        /// </summary>
        public void RefreshZones()
        {
            FindCheckboxesWizard wizard = FindCheckboxWizard;
            if (wizard != null)
            {
                wizard.RefreshZones();
            }
        }

        /// <summary>
        /// Marks the match region as selected and redraws, so the user can edit it.
        /// SelectSearchRegion does the same for the search region.
        /// </summary>
        public void SelectMatchRegion()
        {
            FindCheckboxesWizard wizard = FindCheckboxWizard;
            if (wizard != null)
            {
                wizard.MatchRegion.IsSelected = true;
                wizard.RefreshZones();
            }
        }
        public void SelectSearchRegion()
        {
            FindCheckboxesWizard wizard = FindCheckboxWizard;
            if (wizard != null)
            {
                wizard.SearchRegion.IsSelected = true;
                wizard.RefreshZones();
            }
        }
        /// <summary>
        /// Always true inside the sub-wizard. On the first read after leaving it, returns whether
        /// the main viewer was in wizard mode when the sub-wizard started, so that mode is
        /// restored.
        /// </summary>
        protected override bool DefaultToPropertyWizard
        {
            get
            {
                if (IsInFindRegionsWizard)
                {
                    return true;
                }
                if (leavingWizard)
                {
                    leavingWizard = false;
                    return mainWasWizard;
                }
                return base.DefaultToPropertyWizard;
            }
        }
        /// <summary>
        /// Ignored while the sub-wizard runs, so the displayed image and zones stay put. Otherwise
        /// the proxy's zones are hidden for any image that is not the master form before the base
        /// shows it.
        /// </summary>
        public override void ViewSampleImage(ISampleImage sampleImage, ViewerOptions options)
        {
            if (!startedWizard)
            {
                AutoFindOMRProcessProxy proxy = BPManager.Instance.CurrentItem as AutoFindOMRProcessProxy;
                if (proxy != null && !(sampleImage is MasterForm))
                {
                    proxy.Zones.Visible = false;
                }
                base.ViewSampleImage(sampleImage, options);
            }
        }
        /// <summary>
        /// Virtual so a subclass can supply the wizard another way. Here it is null whenever the
        /// viewer item is not a FindCheckboxesWizard.
        /// </summary>
        protected virtual FindCheckboxesWizard FindCheckboxWizard
        {
            get
            {
                return BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
            }
        }
        /// <summary>
        /// Does nothing if the sub-wizard is already open. A non-empty group counts as already
        /// searched, so opening TokenValues reuses its zones unless the grouping mode changes. Pass
        /// a negative insertIndex for a new collection.
        /// </summary>
        public void StartFindZones(AutoOMRCollection group, int insertIndex)
        {
            if (!IsInFindRegionsWizard)
            {
                nextProperty = "OMRZoneCollection";
                mainWasWizard = BPManager.Instance.PropertyViewer.IsWizard;

                doneSearch = (group.Count > 0);
                groupIndex = insertIndex;
                FindCheckboxesWizard wizardProcessor = new FindCheckboxesWizard(group);
                currentProxy = BPManager.Instance.CurrentItem as AutoFindOMRProcessProxy;
                currentCollection = group;

                FindCheckboxesWizard result = wizardProcessor;

                // The wizard is seeded with the collection's regions, name, naming format, tokens
                // and grouping. UseGrouping maps to MultipleChoice, otherwise to IsMarked.
                result.InvisibleSetRegions(group.MatchRegion, group.SearchRegion);
                result.TokenPrefix = group.Name;
                result.TokenNameFormat = group.TokenNameFormat;
                result.ExclusiveGroupMatch = group.UseGrouping ? OMRGroupingType.MultipleChoice : OMRGroupingType.IsMarked;
                startUseGrouping = result.ExclusiveGroupMatch;
                result.TokenValues = group.Tokens;
                // The wizard's read-only state mirrors the proxy's and follows later changes
                // through the handler. The handler is detached again on finish and on cancel.
                result.ReadOnly = currentProxy.ReadOnly;
                currentProxy.ReadOnlyChanged += new EventHandler(currentProxy_ReadOnlyChanged);

                startedWizard = true;

                // Assigning the item last switches the viewer to the sub-wizard. From this point
                // IsInFindRegionsWizard is true.
                BPManager.Instance.PropertyViewer.Item = wizardProcessor;
            }
        }

        /// <summary>
        /// Pushes the proxy's current ReadOnly value into the open sub-wizard.
        /// </summary>
        void currentProxy_ReadOnlyChanged(object sender, EventArgs e)
        {
            if (IsInFindRegionsWizard && currentProxy != null)
            {
                ((FindCheckboxesWizard)BPManager.Instance.PropertyViewer.Item).ReadOnly = currentProxy.ReadOnly;
            }
        }
        /// <summary>
        /// Runs the base first, then writes back only if the sub-wizard was the item. namesMatch
        /// tracks only the naming-format check: a prefix change renames the collection but does not
        /// trigger renaming of groups.
        /// </summary>
        public override void OnFinishWizard()
        {
            base.OnFinishWizard();
            if (IsInFindRegionsWizard)
            {
                if (currentProxy != null)
                {
                    FindCheckboxesWizard wizard = FindCheckboxWizard;

                    currentCollection.Tokens = wizard.TokenValues;
                    bool namesMatch = true;
                    if (wizard.TokenPrefix != currentCollection.Name)
                    {
                        // The new prefix is made unique against the proxy's other collections
                        // before it is stored.
                        currentCollection.Name = GetUniqueCollectionName(wizard.TokenPrefix);
                    }
                    if (wizard.TokenNameFormat != currentCollection.TokenNameFormat)
                    {
                        currentCollection.TokenNameFormat = wizard.TokenNameFormat;
                        namesMatch = false;
                    }
                    // A grouped collection must have a list before Groups.Count is read below.
                    if (currentCollection.UseGrouping && currentCollection.Groups == null)
                    {
                        currentCollection.Groups = new List<AutoOMRGroup>();
                    }
                    // Fresh zones from a search. In grouped mode each zone is named "group -
                    // token", where the token is chosen by the zone's offset within its group.
                    // Example: group "Q1" at StartIndex 4 with Count 3 and tokens A, B, C gives
                    // zones 4, 5 and 6 the names "Q1 - A", "Q1 - B" and "Q1 - C". Ungrouped zones
                    // were already named by FindZones.
                    if (newZones != null)
                    {
                        if (currentCollection.UseGrouping && currentCollection.Groups.Count > 0)
                        {
                            foreach (AutoOMRGroup group in currentCollection.Groups)
                            {
                                for (int i = group.StartIndex; i < group.StartIndex + group.Count; i++)
                                {
                                    newZones[i].Name = String.Format(
                                        "{0} - {1}",
                                        group.Name,
                                        currentCollection.Tokens.Tokens[i - group.StartIndex]);
                                }
                            }
                        }
                        // A new collection goes after the existing ones. An edited one replaces
                        // its zones at groupIndex, and NextIndex is set to match in both cases.
                        if (groupIndex < 0)
                        {
                            currentProxy.OMRZoneCollection.NextIndex = currentProxy.OMRZoneCollection.CollectionCount;
                            currentProxy.OMRZoneCollection.Add(newZones, currentCollection);
                        }
                        else
                        {
                            currentProxy.OMRZoneCollection.NextIndex = groupIndex;
                            currentProxy.OMRZoneCollection.Replace(groupIndex, currentCollection, newZones);
                        }
                    }
                    else if (groupIndex >= 0)
                    {
                        // No new search, so the zones already in the proxy are renamed in place.
                        // Their indices are offset by the collection's StartIndex. Group names are
                        // regenerated only if the naming format changed, numbered from the
                        // format's Second value plus the group's position.
                        if (currentCollection.UseGrouping)
                        {
                            if (currentCollection.Groups.Count > 0)
                            {
                                string formatString = "";
                                BPTokenResolver resolver = new BPTokenResolver();
                                if (!namesMatch)
                                {
                                    formatString = GetFormatString();
                                }
                                for (int i = 0; i < currentCollection.Groups.Count; i++)
                                {
                                    AutoOMRGroup group = currentCollection.Groups[i];
                                    if (!namesMatch)
                                    {
                                        resolver.AddToken(Resources.CountTokenName, currentCollection.TokenNameFormat.Second + i);
                                        group.Name = resolver.ResolveTokens(formatString);
                                    }

                                    for (int j = group.StartIndex; j < group.StartIndex + group.Count; j++)
                                    {
                                        currentProxy.OMRZoneCollection[j + currentCollection.StartIndex].Name = String.Format(
                                                "{0} - {1}",
                                                group.Name,
                                                currentCollection.Tokens.Tokens[j - group.StartIndex]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Ungrouped: every zone of this collection is renumbered from the
                            // current format.
                            NameMarkZones(currentProxy.OMRZoneCollection, currentCollection.StartIndex, currentCollection.StartIndex + currentCollection.Count);
                        }
                    }
                    currentProxy.ReadOnlyChanged -= new EventHandler(currentProxy_ReadOnlyChanged);
                }
                // Restoring the proxy as the viewer item ends the sub-wizard. Newly created items
                // report an added collection and existing ones a changed collection.
                FindCheckboxWizard.Dispose();
                BPManager.Instance.PropertyViewer.Item = currentProxy;
                if (IsNewlyCreated)
                {
                    OnCollectionAdded(currentCollection);
                }
                else
                {
                    OnCollectionChanged(currentCollection);
                }
                // leavingWizard makes the next DefaultToPropertyWizard read restore the main
                // viewer's mode.
                RemoveAnnotations();
                startedWizard = false;
                leavingWizard = true;
            }
        }
        /// <summary>
        /// Only works while the sub-wizard is open for a proxy. Old annotations are dropped first
        /// so the new zones replace them.
        /// </summary>
        public void FindZones()
        {
            if (IsInFindRegionsWizard && currentProxy != null)
            {
                doneSearch = true;
                RemoveAnnotations();
                FindCheckboxesWizard wizard = FindCheckboxWizard;
                // The collection takes its name and naming format from the wizard before zones are
                // named from them.
                currentCollection.Name = GetUniqueCollectionName(wizard.TokenPrefix);
                currentCollection.TokenNameFormat = wizard.TokenNameFormat;
                using (FindCheckboxesUtility tool = new FindCheckboxesUtility())
                {
                    // The detector uses the proxy's confidence and the item's zone template. The
                    // match and search rectangles are clipped to the image bounds, so regions
                    // drawn past the edge are cut back. It reads the first master form's image
                    // file.
                    int confidence = currentProxy.GetConfidence();
                    tool.Template = ZoneItem.Zones.Template;
                    Rectangle boundsRectangle = GetImageBounds();
                    newZones = tool.FindCheckboxes(Rectangle.Intersect(wizard.MatchRegion.Rectangle, boundsRectangle),
                        Rectangle.Intersect(wizard.SearchRegion.Rectangle, boundsRectangle), wizard.SearchEntireImage, confidence,
                        ((MasterFormContainer)currentProxy.FormContainer)[0].ImageFile, this);
                }
                // The wizard's region and grouping settings are copied into the collection whether
                // or not any zones were found.
                currentCollection.SearchRegion = new EnumWithData<RegionType, Rectangle>(wizard.SearchType, wizard.SearchRegion.Rectangle);
                currentCollection.MatchRegion = wizard.MatchRegion.Rectangle;
                currentCollection.UseGrouping = wizard.ExclusiveGroupMatch == OMRGroupingType.MultipleChoice;
                // Consecutive zones with the same Row and Column form one group, and a change in
                // either starts a new one. Example: (row, column) pairs (0,0), (0,0), (1,0) give
                // groups {0,1} and {2}, with maxWidth 2. If the format's Second value is 1, those
                // groups are numbered 1 and 2.
                if (currentCollection.UseGrouping)
                {
                    currentCollection.Groups = new List<AutoOMRGroup>();
                    int maxWidth = 0;
                    int prevColumn = -1;
                    int prevRow = -1;

                    AutoOMRGroup currentGroup = null;
                    string formatString = GetFormatString();
                    BPTokenResolver resolver = new BPTokenResolver();
                    
                    int current_Index = currentCollection.TokenNameFormat.Second;
                    for (int i = 0; i < newZones.Count; i++)
                    {
                        // Every detected zone is cast to AutoOMRZone for its Row and Column.
                        AutoOMRZone zone = (AutoOMRZone)newZones[i];
                        if ((zone.Row != prevRow) || (zone.Column != prevColumn))
                        {
                            if (currentGroup != null)
                            {
                                maxWidth = Math.Max(maxWidth, currentGroup.Count);
                                currentCollection.Groups.Add(currentGroup);
                            }
                            prevRow = zone.Row;
                            prevColumn = zone.Column;
                            resolver.AddToken(Resources.CountTokenName, current_Index);
                            currentGroup = new AutoOMRGroup(i, 0, resolver.ResolveTokens(formatString));
                            current_Index += 1;
                        }
                        if (currentGroup != null)
                        {
                            currentGroup.Count++;
                        }
                    }
                    // The last open group is closed after the loop, because only a change of row
                    // or column closes groups inside it.
                    if (currentGroup != null)
                    {
                        maxWidth = Math.Max(maxWidth, currentGroup.Count);
                        currentCollection.Groups.Add(currentGroup);
                    }
                    // The widest group sets how many token columns the wizard shows.
                    wizard.GroupWidth = maxWidth;
                    // With no groups, Groups is set back to null, which is the same state as
                    // ungrouped mode.
                    if (currentCollection.Groups.Count > 0)
                    {
                        GenerateGroupAnnotations();
                    }
                    else
                    {
                        currentCollection.Groups = null;
                    }
                    // The token list is resized to the widest group. Example: maxWidth 4 with 2
                    // tokens adds 2 empty tokens; maxWidth 4 with 5 tokens removes 1 token from
                    // index 4.
                    int tokensToAdd = (maxWidth - currentCollection.Tokens.Tokens.Count);
                    if (tokensToAdd > 0)
                    {
                        for (int i = 0; i < tokensToAdd; i++)
                        {
                            currentCollection.Tokens.Tokens.Add(string.Empty);
                        }
                    }
                    else if (tokensToAdd < 0)
                    {
                        currentCollection.Tokens.Tokens.RemoveRange(maxWidth, -tokensToAdd);
                    }
                }
                else
                {
                    currentCollection.Groups = null;
                    NameMarkZones(newZones, 0, newZones.Count);
                }
                // An empty result is not an error: a warning is added to the process results under
                // the proxy's name, and the empty collection is still shown.
                if (newZones.Count == 0)
                {
                    Exception e = ER.NewInvalidOperationException(4300);
                    BPManager.Instance.ProcessResults.AddMessage(new OutputMessage(e.Message, Obnevio.BatchProcessor.ComponentModel.OutputMessageType.Warning, null, currentProxy.Name));
                }
                // Both annotation sets are shown, and the grouping mode is recorded so the
                // SelectedProperty setter can detect a later change.
                DisplayZones = true;
                BPManager.Instance.AnnotationManager.SetAnnotationCollection(newZones, false);
                BPManager.Instance.AnnotationManager.Update(groupAnnotations);
                startUseGrouping = wizard.ExclusiveGroupMatch;
                wizard.RefreshSearchRegions();
            }
        }

        /// <summary>
        /// Builds the naming format from the collection's TokenNameFormat.First, or from the
        /// resource default when that is empty. If the format has no count token, " %(count-token)"
        /// is appended so every name still gets a number; a format of "Question" would become
        /// "Question %(...)" with the count token name.
        /// </summary>
        string GetFormatString()
        {
            string outputString;
            bool hasCountToken = false;
            if (!string.IsNullOrEmpty(currentCollection.TokenNameFormat.First))
            {
                outputString = currentCollection.TokenNameFormat.First;
                foreach (TokenParserMatch token in TokenParser.RetrieveTokens(outputString))
                {
                    if (token.TokenName == Resources.CountTokenName)
                    {
                        hasCountToken = true;
                        break;
                    }
                }
            }
            else
            {
                outputString = String.Format(Resources.AutoOMRZoneTokenFormat, Resources.CountTokenName);
                hasCountToken = true;
            }
            if (!hasCountToken)
            {
                string appendString = " %(" + Resources.CountTokenName + ")";
                outputString += appendString;
            }
            return outputString;
        }
        /// <summary>
        /// Names zones startIndex to endIndex - 1, setting the count token to Second plus the
        /// offset. Example: start 10, end 13 and Second 1 give zones 10, 11 and 12 the counts 1, 2
        /// and 3.
        /// </summary>
        void NameMarkZones(ZoneCollection zones, int startIndex, int endIndex)
        {
            string formatString = GetFormatString();
            BPTokenResolver resolver = new BPTokenResolver();
            int count = endIndex - startIndex;
            for (int i = 0; i < count; i++)
            {
                resolver.AddToken(Resources.CountTokenName, currentCollection.TokenNameFormat.Second + i);
                zones[startIndex + i].Name = resolver.ResolveTokens(formatString);
            }
        }
        /// <summary>
        /// The first image of the proxy's master form container defines the bounds, anchored at (0,
        /// 0).
        /// </summary>
        public Rectangle GetImageBounds()
        {
            var image = ((MasterFormContainer)currentProxy.FormContainer)[0].Image;
            return new Rectangle(0, 0, image.Width, image.Height);
        }
        /// <summary>
        /// Compares names case-insensitively in the current culture with every collection in the
        /// proxy, except the one at groupIndex that is being edited. On a clash it tries "name
        /// (2)", then "name (3)" and so on, always built from startName, and rescans all
        /// collections each time.
        /// </summary>
        string GetUniqueCollectionName(string startName)
        {
            string outputName = startName;
            bool success = true;
            int tick = 2;
            do
            {
                if (!success)
                {
                    outputName = String.Format("{0} ({1})", startName, tick);
                    tick++;
                    success = true;
                }
                for (int i = 0; i < currentProxy.OMRZoneCollection.CollectionCount; i++)
                {
                    if (string.Equals(outputName, currentProxy.OMRZoneCollection.Collections[i].Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (groupIndex < 0 || groupIndex != i)
                        {
                            success = false;
                        }
                    }
                }
            }
            while (!success);
            return outputName;
        }
        /// <summary>
        /// Clears the shown zones and marks the search as stale, so the next TokenValues page
        /// searches again.
        /// </summary>
        public void ResetZones()
        {
            RemoveAnnotations();
            RefreshZones();
            doneSearch = false;
        }

        /// <summary>
        /// Reuses the collection after unregistering and clearing it, or creates it on first use.
        /// When there are no groups it returns with nothing registered.
        /// </summary>
        public void GenerateGroupAnnotations()
        {
            if (groupAnnotations == null)
            {
                groupAnnotations = new AutoOMRGroupZoneCollection(BPManager.Instance.CurrentItem, AutoOMRGroupZoneTemplate.Default);
            }
            else
            {
                BPManager.Instance.AnnotationManager.Remove(groupAnnotations);
                groupAnnotations.Clear();
            }
            if (currentCollection.Groups == null)
            {
                return;
            }
            else
            {
                for (int j = 0; j < currentCollection.Groups.Count; j++)
                {
                    // Each group's box starts from its first and last zone and is widened by every
                    // zone in between. The group's indices must be valid positions in newZones.
                    int firstIndex = currentCollection.Groups[j].StartIndex;
                    int lastIndex = currentCollection.Groups[j].StartIndex + currentCollection.Groups[j].Count - 1;
                    int minTop = newZones[firstIndex].Top;
                    int minLeft = newZones[firstIndex].Left;
                    int maxRight = newZones[lastIndex].Right;
                    int maxBottom = newZones[lastIndex].Bottom;
                    for (int i = firstIndex; i <= lastIndex; i++)
                    {
                        Zone currentZone = newZones[i];
                        if (currentZone.Top < minTop)
                        {
                            minTop = currentZone.Top;
                        }
                        if (currentZone.Bottom > maxBottom)
                        {
                            maxBottom = currentZone.Bottom;
                        }
                        if (currentZone.Left < minLeft)
                        {
                            minLeft = currentZone.Left;
                        }
                        if (currentZone.Right > maxRight)
                        {
                            maxRight = currentZone.Right;
                        }
                    }
                    // Left and top move out by the padding, clamped at 0, and width and height
                    // reach the padding past right and bottom. Example: zones spanning left 100,
                    // top 50, right 180 and bottom 70 with padding 4 give a rectangle at (96, 46)
                    // of size 88 × 28.
                    minTop = Math.Max(minTop - GroupPadding, 0);
                    minLeft = Math.Max(minLeft - GroupPadding, 0);
                    int height = maxBottom - minTop + GroupPadding;
                    int width = maxRight - minLeft + GroupPadding;
                    Zone groupZone = new Zone(new Rectangle(minLeft, minTop, width, height), currentCollection.Groups[j].Name);
                    // Group boxes are read-only, so they are not edited like the zones they
                    // enclose.
                    groupZone.IsReadOnly = true;
                    AutoOMRGroupZoneTemplate.Default.ApplyAnnotationProperties(groupZone);

                    groupAnnotations.Add(groupZone);
                }
            }

            BPManager.Instance.AnnotationManager.SetAnnotationCollection(groupAnnotations, false);
        }

        /// <summary>
        /// Leaves without copying anything into the proxy's zone collection. Values FindZones
        /// already stored on currentCollection are not reverted here. nextProperty makes the viewer
        /// reopen on the zone collection.
        /// </summary>
        public override void OnCancelWizard()
        {
            base.OnCancelWizard();
            if (IsInFindRegionsWizard)
            {
                if (currentProxy != null)
                {
                    currentProxy.ReadOnlyChanged -= new EventHandler(currentProxy_ReadOnlyChanged);
                }
                FindCheckboxWizard.Dispose();
                nextProperty = "OMRZoneCollection";
                BPManager.Instance.PropertyViewer.Item = currentProxy;
                RemoveAnnotations();
                startedWizard = false;
                leavingWizard = true;
            }
        }

        /// <summary>
        /// Called when a detected zone annotation is deleted. The collection drops the zone and
        /// returns the new widest group size. Tokens are only trimmed to that size, never padded.
        /// Example: w 3 with 5 tokens removes the 2 tokens from index 3.
        /// </summary>
        public void RemoveZone(Annotation removedAnnotation)
        {
            int indexOfZone = newZones.IndexOf(removedAnnotation);
            if (indexOfZone != -1)
            {
                int w = currentCollection.RemoveZone(indexOfZone);
                FindCheckboxesWizard wizard = BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
                if (wizard != null)
                {
                    wizard.GroupWidth = w;
                }
                int tokensToRemove = w - currentCollection.Tokens.Tokens.Count;
                if (tokensToRemove < 0)
                {
                    currentCollection.Tokens.Tokens.RemoveRange(w, -tokensToRemove);
                }
            }
        }

        /// <summary>
        /// Deleting a group box removes its zones, the half-open range from StartIndex to
        /// StartIndex + Count, and then the group. The range is read before RemoveGroup changes
        /// Groups. Tokens are trimmed as in RemoveZone.
        /// </summary>
        public void RemoveGroupZone(Annotation removedAnnotation)
        {
            if (groupAnnotations != null)
            {
                int indexOfZone = groupAnnotations.IndexOf(removedAnnotation);
                if (indexOfZone != -1)
                {
                    int groupStart = currentCollection.Groups[indexOfZone].StartIndex;
                    int groupEnd = currentCollection.Groups[indexOfZone].StartIndex + currentCollection.Groups[indexOfZone].Count;
                    newZones.RemoveZones(groupStart, groupEnd);
                    int w = currentCollection.RemoveGroup(indexOfZone);
                    FindCheckboxesWizard wizard = BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
                    if (wizard != null)
                    {
                        wizard.GroupWidth = w;
                    }
                    int tokensToRemove = w - currentCollection.Tokens.Tokens.Count;
                    if (tokensToRemove < 0)
                    {
                        currentCollection.Tokens.Tokens.RemoveRange(w, -tokensToRemove);
                    }
                }
            }
        }

        public void OnCollectionAdded(AutoOMRCollection collection)
        {

        }

        public void OnCollectionChanged(AutoOMRCollection collection)
        {
        }

        public void OnCollectionRemoved(AutoOMRCollection collection)
        {
        }

        /// <summary>
        /// Unregisters both annotation sets and nulls them, so DisplayZones skips them and
        /// GenerateGroupAnnotations builds a fresh set.
        /// </summary>
        void RemoveAnnotations()
        {
            if (newZones != null)
            {
                BPManager.Instance.AnnotationManager.Remove(newZones);
                newZones = null;
            }
            if (groupAnnotations != null)
            {
                BPManager.Instance.AnnotationManager.Remove(groupAnnotations);
                groupAnnotations = null;
            }
        }

        /// <summary>
        /// Write-only. It changes visibility only for the sets that currently exist.
        /// </summary>
        bool DisplayZones
        {
            set
            {
                if (newZones != null)
                {
                    newZones.Visible = value;
                }
                if (groupAnnotations != null)
                {
                    groupAnnotations.Visible = value;
                }
            }
        }

        /// <summary>
        /// Inside the sub-wizard, a new grouping mode refreshes the token values. A "Search" change
        /// whose parameters differ by value marks the search stale. The base handler runs only
        /// outside the sub-wizard.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            if (IsInFindRegionsWizard && propertyName == "ExclusiveGroupMatch")
            {
                BPManager.Instance.PropertyViewer.RefreshValues("TokenValues");
            }
            else if (IsInFindRegionsWizard && propertyName == "Search" && oldValue is OMRSearchParameters && !((OMRSearchParameters)oldValue).ValueEquals((OMRSearchParameters)newValue))
            {
                doneSearch = false;
            }
            if (!IsInFindRegionsWizard)
            {
                base.OnPropertyChanged(propertyName, oldValue, newValue);
            }
        }

        /// <summary>
        /// A change of alignment redraws the process zones before the base update runs.
        /// </summary>
        protected override void OnUpdate(UpdateItemOptions options)
        {
            IZoneItem zoneItem = Item as IZoneItem;
            if (zoneItem != null)
            {
                if (options.ChangedProperty == "Alignment")
                {
                    ViewProcessZones(zoneItem);
                }
            }
            base.OnUpdate(options);
        }

        internal void ProcessDeleteZone()
        {
            Zone selectedZone = ZoneItem.Zones.SelectedZone;
        }
    }

    /// <summary>
    /// Holds the zones found by a search. The designer attribute sends edits to
    /// AutoOMRCollectionZoneDesigner.
    /// </summary>
    [System.ComponentModel.Designer(typeof(AutoOMRCollectionZoneDesigner), typeof(AnnotationCollectionDesigner))]
    public class AutoOMRCollectionZoneCollection : ZoneCollection
    {
        public AutoOMRCollectionZoneCollection(object owner, ZonePropertiesTemplate template) : base(owner, template) { }
        public AutoOMRCollectionZoneCollection(object owner) : base(owner) { }
        
        /// <summary>
        /// Removes the half-open range [start, end), with end clamped to Count. It does nothing
        /// when start &gt;= Count or start &gt;= end. Example: Count 5 and RemoveZones(3, 10)
        /// removes items 3 and 4. The set is unregistered during removal and registered again
        /// afterwards so the display matches.
        /// </summary>
        public void RemoveZones(int start, int end)
        {
            if (start >= this.Count || start >= end)
            {
                return;
            }
            BPManager.Instance.AnnotationManager.Remove(this);
            List<Zone> zonesToRemove = new List<Zone>();
            if (end >= this.Count)
            {
                end = this.Count;
            }
            for (int i = start; i < end; i++)
            {
                zonesToRemove.Add(this[i]);
            }
            this.RemoveRange(zonesToRemove);
            BPManager.Instance.AnnotationManager.SetAnnotationCollection(this, false);
        }
    }

    /// <summary>
    /// A separate type so group boxes get their own designer.
    /// </summary>
    [System.ComponentModel.Designer(typeof(AutoOMRGroupZoneDesigner), typeof(AnnotationCollectionDesigner))]
    public class AutoOMRGroupZoneCollection : ZoneCollection
    {
        public AutoOMRGroupZoneCollection(object owner, ZonePropertiesTemplate template) : base(owner, template) { }
        public AutoOMRGroupZoneCollection(object owner) : base(owner) { }
    }

    /// <summary>
    /// Keeps group boxes in step with the detected zones: moves and deletions rebuild them.
    /// </summary>
    internal class AutoOMRCollectionZoneDesigner : ZoneDesigner
    {
        protected override void OnNotifyAnnotationMoved(object sender, Annotation annotation, Rectangle oldLocation, Rectangle newLocation)
        {
            base.OnNotifyAnnotationMoved(sender, annotation, oldLocation, newLocation);
            Refresh();
        }
        /// <summary>
        /// The active AutoOMRItemDesigner is told first, so the collection's groups and tokens
        /// shrink. Then the base removal runs, and the group boxes are rebuilt last.
        /// </summary>
        protected override void OnAnnotationRemoved(object sender, Annotation removedAnnotation)
        {
            AutoOMRItemDesigner proxyDesigner = BPManager.Instance.CurrentItemDesigner as AutoOMRItemDesigner;
            if (proxyDesigner != null)
            {
                proxyDesigner.RemoveZone(removedAnnotation);
            }
            base.OnAnnotationRemoved(sender, removedAnnotation);
            Refresh();
        }
        /// <summary>
        /// A menu is offered only while the sub-wizard is showing search regions. Any exception
        /// while building or showing it is caught, so no menu appears.
        /// </summary>
        public override void ShowContextMenu(object sender, Annotation annotation, Point point)
        {
            try
            {
                var wizard = BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
                if (wizard != null && wizard.ShowingSearchRegions)
                {
                    AutoOMRZoneContextMenu menu = new AutoOMRZoneContextMenu(Collection.Owner, (ZoneCollection)Collection, (Zone)annotation, this, false);
                    menu.Show(point.X, point.Y, sender as Control, ToolStripDropDownDirection.Default);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Rebuilds group boxes through the current item designer when it is an
        /// AutoOMRItemDesigner.
        /// </summary>
        void Refresh()
        {
            AutoOMRItemDesigner proxyDesigner = BPManager.Instance.CurrentItemDesigner as AutoOMRItemDesigner;
            if (proxyDesigner != null)
            {
                proxyDesigner.GenerateGroupAnnotations();
            }
        }
    }
}
