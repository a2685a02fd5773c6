/*
 * Bindable holder for four opening edge bar settings, one each for top, bottom, left and right.
 * Each getter writes the matching PositionName into its object before returning it. A reader
 * therefore sees a Position that matches the property used, even for an instance assigned from
 * elsewhere. Setters pass the backing field by ref to SetProperty from BindableBase.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Wpf.Extensions.Base;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
    public class WallEdgeReinforcementPreviewConfiguration : BindableBase
    {
        /// <summary>
        /// Each backing field starts as a new object, so the getters can write Position right away
        /// without a null check.
        /// </summary>
        private CustomConfigBaseBase _openingTopEdgeBarSettings = new CustomConfigBaseBase();
        private CustomConfigBaseBase _openingBottomEdgeBarSettings = new CustomConfigBaseBase();
        private CustomConfigBaseBase _openingLeftEdgeBarSettings = new CustomConfigBaseBase();
        private CustomConfigBaseBase _openingRightEdgeBarSettings = new CustomConfigBaseBase();
        public WallEdgeReinforcementPreviewConfiguration()
        {

        }

        public CustomConfigBaseBase OpeningTopEdgeBarSettings
        {
            // Position is set on read, not on write. An assigned object keeps its old Position
            // until the next get. The other three sides repeat this pattern.
            get
            {
                _openingTopEdgeBarSettings.Position = PositionName.Top;
                return _openingTopEdgeBarSettings;
            }
            set
            {
                // The value must not be null, because every later get dereferences it to write
                // Position.
                SetProperty(ref _openingTopEdgeBarSettings, value);
            }
        }
        public CustomConfigBaseBase OpeningBottomEdgeBarSettings
        {
            get
            {
                _openingBottomEdgeBarSettings.Position = PositionName.Bottom;
                return _openingBottomEdgeBarSettings;
            }
            set
            {
                SetProperty(ref _openingBottomEdgeBarSettings, value);
            }
        }

        public CustomConfigBaseBase OpeningLeftEdgeBarSettings
        {
            get
            {
                _openingLeftEdgeBarSettings.Position = PositionName.Left;
                return _openingLeftEdgeBarSettings;
            }
            set
            {
                SetProperty(ref _openingLeftEdgeBarSettings, value);
            }
        }

        public CustomConfigBaseBase OpeningRightEdgeBarSettings
        {
            get
            {
                _openingRightEdgeBarSettings.Position = PositionName.Right;
                return _openingRightEdgeBarSettings;
            }
            set
            {
                SetProperty(ref _openingRightEdgeBarSettings, value);
            }
        }

    }
}
