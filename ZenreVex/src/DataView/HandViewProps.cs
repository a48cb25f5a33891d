/*
 * Carries what one hand view draws and a fluent builder that fills it: Create wraps the hand in a
 * builder, each builder call sets one property on the same instance and returns the builder, and
 * Build hands that instance back.
 */
using System.Collections.Generic;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What a HandView shows: the hand, the player it follows, the filter group the hand matched
    /// and the settings it is drawn with (the saved ConfigHandView when Config is null).
    /// </summary>
    public class HandViewProps
    {
        public Hand Hand { get; set; }
        public string PlayerInFocus { get; set; }
        public FilterGroup Group { get; set; }
        /// <summary>
        /// Starts true, so built props keep it unless AssignReplayer(false) is called on the
        /// builder.
        /// </summary>
        public bool AssignReplayer { get; set; } = true;
        public ConfigHandView Config { get; set; }
        /// <summary>
        /// The builder has no setter for this list; callers assign it on the built props.
        /// </summary>
        public IList<HandViewProps> ReplayerHandList { get; set; }
        public bool IsMarkedHandsList { get; set; }

        public static HandViewPropsBuilder Create(Hand hand) => new HandViewPropsBuilder(hand);
    }

    /// <summary>
    /// Builds HandViewProps: HandViewProps.Create(hand).Player(nickname)...Build().
    /// </summary>
    public class HandViewPropsBuilder
    {
        private readonly HandViewProps _props;

        public HandViewPropsBuilder(Hand hand)
        {
            // Build returns this same object, not a copy, so builder calls made after Build still
            // change props already handed out.
            _props = new HandViewProps { Hand = hand };
        }

        public HandViewPropsBuilder Player(string nickname)
        {
            _props.PlayerInFocus = nickname;
            return this;
        }

        public HandViewPropsBuilder Group(FilterGroup group)
        {
            _props.Group = group;
            return this;
        }

        public HandViewPropsBuilder AssignReplayer(bool assignReplayer)
        {
            _props.AssignReplayer = assignReplayer;
            return this;
        }

        public HandViewPropsBuilder Config(ConfigHandView config)
        {
            _props.Config = config;
            return this;
        }

        /// <summary>
        /// Reading this getter sets the flag, so it is used in a chain without parentheses; nothing
        /// here clears it again.
        /// </summary>
        public HandViewPropsBuilder IsMarkedHandsList
        {
            get
            {
                _props.IsMarkedHandsList = true;
                return this;
            }
        }

        public HandViewProps Build() => _props;
    }
}
