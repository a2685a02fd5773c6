using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.Revit.ReinforcementTools.View.Beam
{
    /// <summary>
    /// View model of the beam reinforcement settings tree: cover, main bar, stirrup and support
    /// nodes built from one BeamReinforcementConfigVM.
    /// </summary>
    public class BeamReinforcementViewVm : TreeWindowVM
    {
        private const string ImagePath = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\";

        private readonly BeamReinforcementConfigVM _reinfConfigVM;

        public BeamReinforcementViewVm(BeamReinforcementConfig reinfConfig) : base(reinfConfig)
        {
            MessageGenerator.PreviewConigurationName = reinfConfig.ConfigurationName;
            _reinfConfigVM = new BeamReinforcementConfigVM(reinfConfig);
            InitTabs();
        }

        private void InitTabs()
        {
            TreeNodes.Add(CreateNode(Ac.Mui.Localization.GetString("labelCoverSettings", "Cover settings"), "Cover", "BR_Rect cover settings_64x64.png",
                new TreeWindowTabs(Ac.Mui.Localization.GetString("labelCover", "Cover"), "BeamReinforcementCoverTab") { Data = _reinfConfigVM.BeamCovers }));
            TreeNodes.Add(CreateNode(Ac.Mui.Localization.GetString("labelMainRebar", "Main rebar"), "Main", "BR_Rect main bars_64x64.png",
                new TreeWindowTabs(Ac.Mui.Localization.GetString("labelLayout", "Layout"), "BeamReinforcementMainLayoutTab") { Data = _reinfConfigVM.MainBarConfig },
                new TreeWindowTabs(Ac.Mui.Localization.GetString("labelSettings", "Settings"), "BeamReinforcementMainSettingsTab") { Data = _reinfConfigVM.MainBarConfig.CommonSettings }));
            TreeNodes.Add(CreateNode(Ac.Mui.Localization.GetString("labelStirrups", "Stirrups"), "Stirrup", "BR_stirrups64.png",
                new TreeWindowTabs(Ac.Mui.Localization.GetString("labelLayout", "Layout"), "BeamReinforcementStirrupLayoutTab") { Data = _reinfConfigVM.StirrupBarConfig },
                new TreeWindowTabs(Ac.Mui.Localization.GetString("labelSettings", "Settings"), "BeamReinforcementStirrupSettingsTab") { Data = _reinfConfigVM.StirrupBarConfig.CommonSettings }));
            TreeNodes.Add(CreateNode(Ac.Mui.Localization.GetString("labelSupportRebar", "Support rebar"), "Support", "BeamSupport.png",
                new TreeWindowTabs(Ac.Mui.Localization.GetString("labelLayout", "Layout"), "BeamReinforcementSupportLayoutTab") { Data = _reinfConfigVM.SupportBarConfig },
                new TreeWindowTabs(Ac.Mui.Localization.GetString("labelSettings", "Settings"), "BeamReinforcementSupportSettingsTab") { Data = _reinfConfigVM.SupportBarConfig.CommonSettings }));
        }

        private static TreeViewNodeProvider CreateNode(string displayName, string tag, string image, params ITreeViewTabProvider[] tabs)
        {
            return new TreeViewNodeProvider(displayName, new ObservableCollectionEx<ITreeViewTabProvider>(tabs), tag)
            {
                ImageResourceName = ImagePath + image
            };
        }
    }
}
