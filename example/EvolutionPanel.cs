// The evolution panel, "Prefabs/UI/EvolutionPanel": the rune inventory in a scroll view, the build
// slots with a bar, a max label and a counter per rune type, the combiner, the tooltip and the
// panel's buttons; and the `rune` command, the player's mouse dragging a rune in the open panel.
using System;
using System.Linq;
using System.Text;
using Sylania;
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the evolution panel prefab under its UI resource path. The prefab is built
        /// from a scroll view, an inventory table, a rune sample, stat sliders, a combiner, a
        /// tooltip and buttons, each handed to the EvolutionPanelView by field name. The `rune`
        /// console command finds that panel in the scene, optionally fakes a mouse drag of one rune
        /// by sending NGUI hover and drag messages across frames, and then prints the inventory,
        /// build slots, combiner and per-type bars. Source, Target and Place turn the command's
        /// words into child paths, so they depend on the names Panel, Stats and Combiner give those
        /// children.
        /// </summary>
        static partial void RegisterEvolutionPrefabs()
        {
            Engine.RegisterResource("Prefabs/UI/" + GUIElements.EvolutionPanel, Evolution.Panel());
        }
    }

    public static class Evolution
    {
        /// <summary>
        /// Stats lays the build slots out five to a row, so 20 slots make four rows.
        /// </summary>
        public const int BuildSlots = 20;

        /// <summary>The panel prefab; its rune sample is a prefab of its own.</summary>
        public static GameObject Panel()
        {
            var panel = Kit.Go("EvolutionPanel");
            Kit.Add<UIPanel>(panel);
            // Both tweens start from below and transparent; the loop that follows gives every
            // tween on the panel the same 0.3 seconds.
            Kit.Add<TweenPosition>(panel).from = new Vector3(0, -1000, 0);
            Kit.Add<TweenAlpha>(panel).from = 0;
            foreach (var tween in panel.GetComponents<UITweener>())
                tween.duration = 0.3f;
            var view = Kit.Add<EvolutionPanelView>(panel);

            var scroll = Kit.Add<UIScrollView>(Kit.Go("Scroll View", panel, -400, 250));
            scroll.verticalScrollBar = Kit.Add<RuneListScrollBar>(Kit.Go("Scroll Bar", panel, -80, 0));
            scroll.verticalScrollBar.value = 0;
            var table = Kit.Add<UITable>(Kit.Go("Inventory", scroll.gameObject));
            // Three runes per row; invN in the `rune` command counts runes in child order, not by
            // row.
            table.columns = 3;
            Kit.Set(view, "ScrollView", scroll);
            Kit.Set(view, "InventoryTable", table);
            // The sample is created without a parent, unlike the panel's other children.
            Kit.Set(view, "RuneViewSample", RuneSample());
            Kit.Set(view, "RuneTransitionParent", Kit.Go("Drag", panel).transform);
            Kit.Set(view, "StatsView", Stats(panel));
            Kit.Set(view, "CombinerView", Combiner(panel));

            var tooltip = Kit.Go("Tooltip", panel);
            var runeTooltip = Kit.Add<RuneTooltip>(tooltip);
            Kit.Set(runeTooltip, "Label", Kit.Label(tooltip, "Label"));
            Kit.Set(runeTooltip, "Offset", new Vector2(60, 60));
            Kit.Set(view, "Tooltip", runeTooltip);
            // The tooltip starts hidden; Drag reports its label only while it is active.
            tooltip.SetActive(false);

            Kit.Button(panel, "Back", view, "OnClickBackButton");
            Kit.Button(panel, "ScrollUp", view, "ScrollUp");
            Kit.Button(panel, "ScrollDown", view, "ScrollDown");
            Kit.Set(view, "NextLevelBtn", Kit.Button(panel, "NextLevel"));
            return panel;
        }

        static RuneView RuneSample()
        {
            var rune = Kit.Add<RuneView>(Kit.Go("Rune"));
            Kit.Set(rune, "RuneSprite", Kit.Add<UISprite>(rune.gameObject));
            // Every rune made from this sample can be dragged; this component is the one the
            // `rune` command's messages reach.
            Kit.Add<DragAndDropRune>(rune.gameObject);
            return rune;
        }

        static RuneStats Stats(GameObject panel)
        {
            var stats = Kit.Go("Stats", panel, 200, 0);
            var slots = Kit.Go("Slots", stats);
            for (int i = 0; i < BuildSlots; i++)
                Kit.Add<RuneSlot>(Kit.Sprite(slots, "Slot" + i, "RuneSlot").gameObject).transform.localPosition = new Vector3(i % 5 * 110, -i / 5 * 110, 0);
            var sliders = Enum.GetValues(typeof(Runes.RuneType)).Cast<Runes.RuneType>().Select(type =>
            {
                // Each rune type gets a group named after it, 80 units lower per enum value;
                // Describe finds it again under Stats by that name.
                var group = Kit.Go(type.ToString(), stats, 600, -(int)type * 80);
                var max = Kit.Label(group, "Max", "Max");
                // The Max label starts hidden, and its alpha tween fades it in from zero over 0.25
                // seconds when played.
                max.gameObject.SetActive(false);
                var counter = Kit.Label(group, "Counter", "0");
                var bar = Kit.Add<UIProgressBar>(Kit.Go("Bar", group));
                bar.value = 0;
                var fadeIn = Kit.Add<TweenAlpha>(max.gameObject);
                fadeIn.from = 0;
                fadeIn.duration = 0.25f;
                return new RuneStats.RuneSlider
                {
                    Type = type,
                    TweenBar = Kit.Add<TweenProgressBar>(bar.gameObject),
                    MaxLabel = fadeIn,
                    Counter = Kit.Add<LabelCounterEffect>(counter.gameObject)
                };
            }).ToArray();
            var runeStats = Kit.Add<RuneStats>(stats);
            Kit.Set(runeStats, "Sliders", sliders);
            return runeStats;
        }

        static RuneCombiner Combiner(GameObject panel)
        {
            var combiner = Kit.Sprite(panel, "Combiner", "Combiner").gameObject;
            combiner.transform.localPosition = new Vector3(200, -500, 0);
            var grid = Kit.Add<UIGrid>(Kit.Go("Grid", combiner));
            // The cell width of 110 matches the spacing of the build slots.
            grid.cellWidth = 110;
            var view = Kit.Add<RuneCombiner>(combiner);
            Kit.Set(view, "Grid", grid);
            return view;
        }

        /// <summary>
        /// `rune` prints the open panel; `rune FROM TO` drags a rune as the mouse does, FROM being
        /// invN (the Nth rune shown in the inventory), slotN or combN (the Nth rune in the
        /// combiner), TO being slotN, comb or inv.
        /// </summary>
        public static void Rune(string[] w)
        {
            // Only one panel is used: the first active EvolutionPanelView Unity finds.
            var panel = UnityEngine.Object.FindObjectOfType<EvolutionPanelView>();
            if (panel == null)
            {
                Console.WriteLine("rune: the evolution panel is not open");
                return;
            }
            // Exactly three words (rune FROM TO) trigger a drag; any other count only prints the
            // panel. When a drag happens, its result line comes before the panel dump.
            if (w.Length == 3)
            {
                Console.WriteLine(Drag(panel.transform, w[1], w[2]));
            }
            Console.Write(Describe(panel.transform));
        }

        /// <summary>
        /// The pointer comes over the rune, presses and drags it over the target in ten frames,
        /// then lets go there: DragAndDropRune gets OnDragStart, OnDrag and OnDragEnd, and reads
        /// the target as UICamera.hoveredObject.
        /// </summary>
        public static string Drag(Transform panel, string from, string to)
        {
            var rune = Source(panel, from);
            var target = Target(panel, to);
            // A missing source is reported before a missing target. A target word other than
            // slotN, comb or inv also counts as not there.
            if (rune == null || target == null)
                return "rune " + from + " " + to + ": " + (rune == null ? from : to) + " is not there";
            var go = rune.gameObject;
            // The rune is hovered first, and the tooltip's state is read right after, before any
            // frame has run.
            UICamera.hoveredObject = go;
            go.SendMessage("OnHover", true);
            var tooltip = panel.Find("Tooltip");
            var said = tooltip.gameObject.activeSelf ? " (tooltip: level " + tooltip.GetComponentInChildren<UILabel>().text + ")" : "";
            Engine.Frame();
            go.SendMessage("OnDragStart");
            // The offset is cut into ten equal steps so the ten OnDrag calls add up to the whole
            // distance, and the cast drops z. For example, an offset of (300, -100) gives steps of
            // (30, -10).
            var step = (Vector2)(target.position - rune.CachedTransform.position) / 10f;
            for (int i = 0; i < 10; i++)
            {
                go.SendMessage("OnDrag", step);
                Engine.Frame();
            }
            // The hovered object is set before OnDragEnd, because the drop target is read from it.
            UICamera.hoveredObject = target.gameObject;
            go.SendMessage("OnDragEnd");
            go.SendMessage("OnHover", false);
            // One more frame runs after the release, before the caller prints the panel.
            Engine.Frame();
            return "rune " + Name(rune) + said + " dragged from " + from + " to " + to;
        }

        static RuneView Source(Transform panel, string name)
        {
            var place = Place(panel, name);
            int i;
            // Only the digits of the word count. With none, TryParse fails and leaves i at 0, so
            // comb and inv mean the first rune there. inv3 gives index 3, the fourth rune in child
            // order.
            int.TryParse(new string(name.Where(char.IsDigit).ToArray()), out i);
            var runes = place == null ? new RuneView[0] : place.GetComponentsInChildren<RuneView>();
            // For slotN the number has already chosen the slot, so that slot's first rune is
            // taken. Otherwise the number indexes the runes found, giving null when out of range.
            return name.StartsWith("slot") ? runes.FirstOrDefault() : runes.ElementAtOrDefault(i);
        }

        static Transform Target(Transform panel, string name)
        {
            // Targets are stricter than sources: comb and inv must match exactly, while a source
            // may be combN or invN.
            return name.StartsWith("slot") || name == "comb" || name == "inv" ? Place(panel, name) : null;
        }

        static Transform Place(Transform panel, string name)
        {
            // slotN maps to Stats/Slots/SlotN, any word starting with comb to Combiner, and any
            // starting with inv to the inventory table. An unknown word or a missing child gives
            // null.
            var path = name.StartsWith("slot") ? "Stats/Slots/Slot" + name.Substring(4)
                : name.StartsWith("comb") ? "Combiner" : name.StartsWith("inv") ? "Scroll View/Inventory" : null;
            return path == null ? null : panel.Find(path);
        }

        static string Name(RuneView rune)
        {
            return rune.Type.ToString() + rune.Level;
        }

        /// <summary>The inventory in its order, the build, the combiner, and each type's bar, counter and max label.</summary>
        public static string Describe(Transform panel)
        {
            var sb = new StringBuilder();
            var inventory = panel.Find("Scroll View/Inventory").GetComponentsInChildren<RuneView>();
            sb.AppendLine("inventory: " + string.Join(" ", inventory.Select(Name)));
            var slots = panel.Find("Stats/Slots").GetComponentsInChildren<RuneSlot>();
            // Empty slots are dropped, but the index i is kept, so printed numbers match slotN in
            // the command; runes in slots 0 and 3 print as slot0=… slot3=….
            sb.AppendLine("build: " + string.Join(" ", slots.Select((s, i) => s.Rune == null ? null : "slot" + i + "=" + Name(s.Rune)).Where(s => s != null)));
            sb.AppendLine("combiner: " + string.Join(" ", panel.Find("Combiner").GetComponentsInChildren<RuneView>().Select(Name)));
            foreach (Runes.RuneType type in Enum.GetValues(typeof(Runes.RuneType)))
            {
                var group = panel.Find("Stats/" + type);
                var max = group.Find("Max").GetComponent<UILabel>();
                sb.AppendLine(string.Format("{0}: bar {1:0.00}, counter {2}{3}", type, group.Find("Bar").GetComponent<UIProgressBar>().value,
                    group.Find("Counter").GetComponent<UILabel>().text, max.gameObject.activeSelf && max.alpha > 0 ? ", " + max.text : ""));
            }
            return sb.ToString();
        }
    }
}
