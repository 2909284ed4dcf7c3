/*
 * A panel that edits a LayerCollection: it adds, removes and reorders layers through its list. It
 * keeps CurrentLayer, the list selection and the collection's CurrentLayer on one layer. It
 * subscribes to the collection and to every layer in it, and moves those handlers whenever the
 * collection is replaced or items come and go. A change to any layer property other than Shapes
 * replaces Layers with a clone, which runs the same swap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Galvolio.Data;
using Galvolio.Data.Strokes;
using System.Collections.Specialized;
using Galvolio.Data.Layers;
using System.ComponentModel;

namespace Galvolio.Controls.UI.LayersPanel
{
   /// <summary>
   /// Interaction logic for LayersPanel.xaml
   /// </summary>
   public partial class LayersPanel : UserControl
   {
      public LayersPanel()
      {
         InitializeComponent();
         Layers = new LayerCollection();
         layerList.SelectionChanged += OnSelectionChanged;
      }
      #region Layers dependency property
      public static readonly DependencyProperty LayersProperty = DependencyProperty.Register("Layers", typeof(LayerCollection), typeof(LayersPanel),
         new PropertyMetadata(LayersChanged));
      /// <summary>
      /// Runs on every assignment of Layers, including the clone made in OnLayerChanged. Unhooking
      /// the old collection and each of its layers first keeps a replaced collection from still
      /// reaching this panel.
      /// </summary>
      private static void LayersChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         LayersPanel layersPanel = (LayersPanel)dependencyObject;
         LayerCollection oldLayers = e.OldValue as LayerCollection;
         if (oldLayers != null)
         {
            oldLayers.CollectionChanged -= layersPanel.OnInternalLayerCollectionChanged;
            foreach (Layer layer in oldLayers)
               layer.PropertyChanged -= layersPanel.OnLayerChanged;
         }
         layersPanel.OnLayersChanged((LayerCollection)e.NewValue);
      }
      /// <summary>
      /// Follows the collection assigned and the layers it already holds; LayersChanged lets go of
      /// the collection being replaced first. Passing null throws.
      /// </summary>
      private void OnLayersChanged(INotifyCollectionChanged layers)
      {
         if (layers == null)
            throw new ArgumentNullException("layers");
         layers.CollectionChanged += OnInternalLayerCollectionChanged;
         foreach (Layer layer in (LayerCollection)layers)
            layer.PropertyChanged += OnLayerChanged;
         InvalidateVisual();
      }
      #endregion
      #region CurrentLayer dependency property
      public static readonly DependencyProperty CurrentLayerProperty = DependencyProperty.Register("CurrentLayer", typeof(Layer), typeof(LayersPanel),
         new PropertyMetadata(CurrentLayerChanged));
      private static void CurrentLayerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         LayersPanel layersPanel = (LayersPanel)dependencyObject;
         layersPanel.OnCurrentLayerChanged((Layer)e.NewValue);
      }

      /// <summary>
      /// Selecting the layer in the list raises OnSelectionChanged, which sets CurrentLayer to the
      /// same layer. The dependency property system skips callbacks when the value is unchanged, so
      /// neither that nor the SetValue below re-enters this method.
      /// </summary>
      private void OnCurrentLayerChanged(Layer layer)
      {
         layerList.SelectedItem = layer;
         Layers.CurrentLayer = layer;
         SetValue(CurrentLayerProperty, layer);
      }
      #endregion

      /// <summary>
      /// Keeps the per-layer subscriptions in step with additions and removals; items that are not
      /// Layer are skipped.
      /// </summary>
      private void OnInternalLayerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.OldItems != null)
         {
            foreach (object item in e.OldItems)
            {
               Layer layer = item as Layer;
               if (layer != null)
               {
                  layer.PropertyChanged -= OnLayerChanged;
               }
            }
         }
         if (e.NewItems != null)
         {
            foreach (object item in e.NewItems)
            {
               Layer layer = item as Layer;
               if (layer != null)
               {
                  layer.PropertyChanged += OnLayerChanged;
               }
            }
         }
      }

      public LayerCollection Layers
      {
         get { return (LayerCollection)GetValue(LayersProperty); }
         set { SetValue(LayersProperty, value); }
      }

      public Layer CurrentLayer
      {
         get { return (Layer)GetValue(CurrentLayerProperty); }
         set { SetValue(CurrentLayerProperty, value); }
      }

      /// <summary>
      /// Selecting the new layer makes it CurrentLayer through OnSelectionChanged.
      /// </summary>
      private void AddNewLayer(object sender, RoutedEventArgs e)
      {
         Layer layer = new Layer();
         Layers.Add(layer);
         layerList.SelectedItem = layer;
      }

      /// <summary>
      /// The last remaining layer is never removed. The replacement is the previous layer, or the
      /// next one when the first is removed: with three layers, index 0 and index 2 both move to
      /// Layers[1]. The selection moves before RemoveAt, so CurrentLayer never holds a removed
      /// layer. List indexes are used as Layers indexes, so the list must show Layers in the same
      /// order.
      /// </summary>
      private void RemoveNewLayer(object sender, RoutedEventArgs e)
      {
         if (Layers.Count == 1)
            return;

         int index = layerList.SelectedIndex;
         if (index < 0)
            return;
         Layer nextLayer;
         if (index > 0)
            nextLayer = Layers[index - 1];
         else
            nextLayer = Layers[index + 1];

         Layers[index].PropertyChanged -=OnLayerChanged;
         layerList.SelectedItem = nextLayer;
         Layers.RemoveAt(index);
      }

      /// <summary>
      /// A cleared selection (null), as when Layers is replaced, is ignored.
      /// </summary>
      private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (layerList.SelectedItem == null)
            return;
         this.CurrentLayer= layerList.SelectedItem as Layer;
      }




      /// <summary>
      /// Any change other than "Shapes" swaps Layers for Layers.Clone(). That assignment goes
      /// through LayersChanged, which moves all handlers from the old collection to the clone.
      /// </summary>
      private void OnLayerChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName != "Shapes")
            Layers = Layers.Clone();
      }

      /// <summary>
      /// Index 0 or no selection (-1) leaves the order as it is.
      /// </summary>
      private void MoveLayerUp(object sender, RoutedEventArgs e)
      {
         int index = layerList.SelectedIndex;
         if (index > 0)
         {
            Layers.Move(index, index - 1);
         }
      }

      /// <summary>
      /// The last item and no selection stay in place: with three layers, only indexes 0 and 1 move
      /// down.
      /// </summary>
      private void MoveLayerDown(object sender, RoutedEventArgs e)
      {
         int index = layerList.SelectedIndex;
         if (index >= 0 && index < Layers.Count - 1)
         {
            Layers.Move(index, index + 1);
         }

      }
   }
}
