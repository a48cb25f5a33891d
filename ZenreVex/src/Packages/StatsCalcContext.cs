/*
 * Holds the selections that identify one stat table: a popup profile, a HUD profile, a stat page,
 * a table, two position sets, a base filter and a base expression stat. StatBuilderContextBuilder
 * fills these in through chained calls, loading profiles by name from repositories obtained via
 * Workflow. The order of calls matters. A stat page chosen by name is looked up in the context's
 * Popup, which comes from a profile, so a profile must be set first. Table and FirstTable read
 * from StatPage, so they must follow it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Packages
{
    public class StatBuilderContext
    {
        public PopupProfile PopupProfile;
        public HudProfile HudProfile;
        public StatPage StatPage;
        public StatsTable Table;
        public Positions PlayerPositions;
        public Positions VillainPositions;
        public Filter BaseFilter;
        public ExpressionStat BaseExpressionStat;

        public StatPageItem StatPageItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Resolved again on every read from the current StatPage and Table, so it follows
                // later changes to either; StatPage must be set before reading.
                return StatPage.GetStatPageItem(Table);
            }
        }

        public Popup Popup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Popup popup;
                // The popup profile's Popup takes precedence. The HUD profile's Popup is used when
                // there is no popup profile or when its Popup is null. The result is null when
                // neither profile is set.
                if (PopupProfile != null)
                {
                    popup = PopupProfile.Popup;
                    if (popup != null)
                        return popup;
                }
                if (HudProfile != null)
                    return HudProfile.Popup;

                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter GetBaseFilterOrThrow()
        {
            // Fails fast with a named message instead of handing null to callers that need a base
            // filter.
            if (BaseFilter == null)
                throw new InvalidOperationException("BaseFilter is not defined");

            return BaseFilter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExpressionStat GetBaseExpressionStatOrThrow()
        {
            if (BaseExpressionStat == null)
                throw new InvalidOperationException("BaseExpressionStat is not defined");

            return BaseExpressionStat;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatBuilderContextBuilder Create()
        {
            // Starts from an empty context; every field stays null until a builder call sets it.
            return new StatBuilderContextBuilder(new StatBuilderContext());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder Refactor()
        {
            // Wraps this same instance rather than a copy, so every builder call edits this
            // context in place.
            return new StatBuilderContextBuilder(this);
        }
    }

    public partial class StatBuilderContextBuilder
    {
        private readonly StatBuilderContext _ctx;

        public StatBuilderContextBuilder(StatBuilderContext ctx)
        {
            _ctx = ctx;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder PopupProfile(string profileName)
        {
            _ctx.PopupProfile = Workflow.GetOrThrow<Repository<PopupProfile>>().GetByName(profileName);
            // GetByName can yield null, so a missing profile is reported here with its name
            // instead of failing later.
            if (_ctx.PopupProfile == null)
                throw new InvalidOperationException($"Profile {profileName} was not loaded");

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder HudProfile(string profileName)
        {
            _ctx.HudProfile = Workflow.GetOrThrow<Repository<HudProfile>>().FindOrThrow(profileName);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder HudProfile(HudProfile profile)
        {
            _ctx.HudProfile = profile;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder StatPage(StatPage statPage)
        {
            _ctx.StatPage = statPage;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder StatPage(string name)
        {
            // Without any profile Popup, this falls back to the first child popup of the current
            // StatPage, which then must already be set. In effect it moves to another named page
            // within the same popup.
            _ctx.StatPage = (_ctx.Popup ?? _ctx.StatPage.GetChildPopups().First()).GetStatPage(name);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder StatPage(string tab, string innertab)
        {
            // No fallback here, so a popup or HUD profile must supply a Popup before this call.
            _ctx.StatPage = _ctx.Popup.GetStatPage(tab, innertab);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder FirstTable()
        {
            _ctx.Table = _ctx.StatPage.FirstTable;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContextBuilder Table(string tableName)
        {
            // Picks the first table that has a textual cell whose trimmed, lowercased text equals
            // the trimmed, lowercased name. For example, " Preflop " matches a cell reading
            // "preflop".
            _ctx.Table = _ctx.StatPage.GetStatsTables().FirstOrDefault(x => x.Cells.Any(cell => cell.IsTextual && cell.TextContent?.Text?.Trim().ToLower() == tableName.Trim().ToLower()));
            if (_ctx.Table == null)
                throw new InvalidOperationException(tableName + " table not found");

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilderContext Build()
        {
            // Returns the same context instance the builder has been editing, not a snapshot.
            return _ctx;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PopupStatBuilder GetBuilder()
        {
            return new PopupStatBuilder(_ctx);
        }
    }
}
