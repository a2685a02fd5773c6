/*
 * Combo box view model for choosing whether a dimensioning filter matches any element, only
 * face-based ones or only hosted ones. It reads and writes the choice directly on the wrapped
 * FilterElementsConfiguration.
 */
using System.Windows;
using Ac.Mui;
using Localization = Ac.Mui.Localization;
using SolleRen.Common.Model;
using SolleRen.Revit.FramingDimensioning.BusinessLogic.Model.Rule;

namespace SolleRen.Revit.FramingExtensions4D;

public class PointBasedFaceOrHostedFilterComboboxVm : ComboBoxVm<PointFaceOrHostBasedFilter>
{
    private readonly FilterElementsConfiguration _model;

    public Visibility IsVisible
    {
        get
        {
            // Beginner proficiency hides the combo box whatever SetVisibility stored; for other
            // levels it stays collapsed until SetVisibility is called.
            if (GLOBAL_SETTINGS.UserProficiencySmartDimensions == CommonControls.UI.UserProficiencyLevel.Beginner)
                return Visibility.Collapsed;
            return _isVisible;
        }
        private set => SetProperty(ref _isVisible, value);
    }

    private Visibility _isVisible = Visibility.Collapsed;

    public PointBasedFaceOrHostedFilterComboboxVm(FilterElementsConfiguration model)
    {
        _model = model;
        Init();
    }

    public PointBasedFaceOrHostedFilterComboboxVm()
    {
        Init();
    }

    private void Init()
    {
        // Each entry's key is the enum name and its caption is a localized string; the list order
        // is Any, FaceBased, HostBased.
        AvailableItems =
        [
            new DisplayModel<PointFaceOrHostBasedFilter>(PointFaceOrHostBasedFilter.Any.ToString(),
                Localization.GetString("globalCaptionAll"), PointFaceOrHostBasedFilter.Any),
            new DisplayModel<PointFaceOrHostBasedFilter>(PointFaceOrHostBasedFilter.FaceBased.ToString(),
                Localization.GetString("globalCaptionOnlyFaceBased"), PointFaceOrHostBasedFilter.FaceBased),
            new DisplayModel<PointFaceOrHostBasedFilter>(PointFaceOrHostBasedFilter.HostBased.ToString(),
                Localization.GetString("globalCaptionOnlyHosted"), PointFaceOrHostBasedFilter.HostBased)
        ];
    }

    public override PointFaceOrHostBasedFilter CurrentItem
    {
        // There is no backing field: the value lives on the model, so the combo box and the
        // configuration always hold the same value.
        get => _model.FaceOrHostBasedFilter;
        set
        {
            _model.FaceOrHostBasedFilter = value;
            OnPropertyChanged();
        }
    }

    public void SetVisibility(Visibility visibility)
    {
        IsVisible = visibility;
    }
}
