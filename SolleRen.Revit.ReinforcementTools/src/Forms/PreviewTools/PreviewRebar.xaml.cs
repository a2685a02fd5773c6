/*
 * Redraws a rebar preview on the control's canvas whenever the bound settings view model or its
 * item list changes. When the DataContext changes, the handler finds which of three one-side
 * settings view models is bound, subscribes to change events on its Items, and draws once right
 * away. Each later collection or property change on Items goes through the same redraw, which
 * builds a new RebarDrawTool over the canvas and passes it the items as BarItemInConfigBaseVM.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SolleRen.Revit.ReinforcementTools.Forms.DrawTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;
using SolleRen.Wpf.Extensions.EventsHandlers;

namespace SolleRen.Revit.ReinforcementTools.Forms.PreviewTools;

public partial class PreviewRebar : UserControl
{
    public PreviewRebar()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Checks the three supported view model types in order and returns after the first match; if
    /// the DataContext is none of them, nothing is drawn. A new RebarDrawTool is made on every
    /// call, so this class keeps no drawing state between redraws.
    /// </summary>
    private void CustomJoinChanged()
    { 
        if (IsWallEdgeReinfocement())
        {
            var rebarDrawTool = new RebarDrawTool(canvas);
            var dataSourceVM = DataContext as OneSideEdgeSettingsVM;
            // ToList takes a snapshot of Items and ConvertAll casts each element, so an item that
            // is not a BarItemInConfigBaseVM throws InvalidCastException.
            var itemsConfig = dataSourceVM.Items.ToList().ConvertAll(x=>(BarItemInConfigBaseVM)x);
            rebarDrawTool.CustomJoinChanged(itemsConfig);
            return;
        }
        
        if(IsWallAddEdgeReinfocement())
        {
            var rebarDrawTool = new RebarDrawTool(canvas);
            var dataSourceVM = DataContext as OneSideAddEdgeSettingsVM;
            var itemsConfig = dataSourceVM.Items.ToList().ConvertAll(x=>(BarItemInConfigBaseVM)x);
            rebarDrawTool.CustomJoinChanged(itemsConfig);
            return;
        }
        
        if(IsWallDiagonalReinfocement())
        {
            var rebarDrawTool = new RebarDrawTool(canvas);
            var dataSourceVM = DataContext as OneSideDiagSettingsVM;
            var itemsConfig = dataSourceVM.Items.ToList().ConvertAll(x=>(BarItemInConfigBaseVM)x);
            rebarDrawTool.CustomJoinChanged(itemsConfig);
        }
    }

    private bool IsWallEdgeReinfocement() => DataContext is OneSideEdgeSettingsVM;
    

    private bool IsWallAddEdgeReinfocement() => DataContext is OneSideAddEdgeSettingsVM;

    private bool IsWallDiagonalReinfocement() => DataContext is OneSideDiagSettingsVM;

    /// <summary>
    /// Runs when the DataContext is replaced. It subscribes to the new view model's Items, then
    /// draws at once so the preview does not wait for the first change.
    /// </summary>
    private void PreviewJoins_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Any exception from subscribing or drawing is swallowed, so it never leaves this event
        // handler.
        try
        {
            if (IsWallEdgeReinfocement())
            {
                var customJoin = DataContext as OneSideEdgeSettingsVM;
                if (customJoin != null)
                {
                    // Each handler is wrapped by EventHandlerUtils.MakeWeakSpecial. The wrapper is
                    // also given a callback that detaches the handler from this same Items
                    // collection.
                    customJoin.Items.CollectionChanged += EventHandlerUtils.MakeWeakSpecial<NotifyCollectionChangedEventHandler>(
                        CollectionChanged, (h) => customJoin.Items.CollectionChanged -= CollectionChanged);
                    customJoin.Items.PropertyChanged += EventHandlerUtils.MakeWeakSpecial<PropertyChangedEventHandler>(PropertyChanged,
                        (h) => customJoin.Items.PropertyChanged -= PropertyChanged);
                }   
            }
            else if(IsWallAddEdgeReinfocement())
            {
                var customJoin = DataContext as OneSideAddEdgeSettingsVM;
                if (customJoin != null)
                {
                    customJoin.Items.CollectionChanged += EventHandlerUtils.MakeWeakSpecial<NotifyCollectionChangedEventHandler>(
                        CollectionChanged, (h) => customJoin.Items.CollectionChanged -= CollectionChanged);
                    customJoin.Items.PropertyChanged += EventHandlerUtils.MakeWeakSpecial<PropertyChangedEventHandler>(PropertyChanged,
                        (h) => customJoin.Items.PropertyChanged -= PropertyChanged);
                }   
            }
            else if(IsWallDiagonalReinfocement())
            {
                var customJoin = DataContext as OneSideDiagSettingsVM;
                if (customJoin != null)
                {
                    customJoin.Items.CollectionChanged += EventHandlerUtils.MakeWeakSpecial<NotifyCollectionChangedEventHandler>(
                        CollectionChanged, (h) => customJoin.Items.CollectionChanged -= CollectionChanged);
                    customJoin.Items.PropertyChanged += EventHandlerUtils.MakeWeakSpecial<PropertyChangedEventHandler>(PropertyChanged,
                        (h) => customJoin.Items.PropertyChanged -= PropertyChanged);
                }   
            }
            // Sits outside the type branches, so it also runs for an unsupported or null
            // DataContext, where it draws nothing.
            CustomJoinChanged();
        }
        catch
        {
            // ignored
        }
    }
    
    /// <summary>
    /// Both change handlers ignore their arguments and do a full redraw, whichever item or property
    /// changed.
    /// </summary>
    void PropertyChanged(object? sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
        CustomJoinChanged();
    }

    void CollectionChanged(object? sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
        CustomJoinChanged();
    }   
}
