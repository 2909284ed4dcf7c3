/*
 * A WPF canvas that stacks four children, back to front: a presenter for the visible layers below
 * the current layer, a presenter holding the current layer's own shape collection, an InkPresenter
 * for live stylus ink, and a presenter for the visible layers above the current one. The Mode
 * property picks one of three lazily created edit services (select, draw, erase). Stylus and mouse
 * handlers feed that service stylus points and call Commit when the pen or button lifts. Changes
 * to Fill and StrokeAttributes refresh the dynamic renderer, apply to the selected shapes and,
 * after their first change, push an undo item onto the CommandStack. Copy, cut, paste, delete,
 * select all, undo and redo arrive through ApplicationCommands bindings that the constructor
 * registers.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Galvolio.Controls.Editors.Clipboard;
using Galvolio.Controls.Editors.EditingServices;
using Galvolio.Controls.Editors.UndoRedo;
using Galvolio.Data;
using Galvolio.Data.Layers;
using Galvolio.Data.Strokes;

#endregion

namespace Galvolio.Controls.Editors
{
    /// <summary>
    /// Canvas that draws, erases and selects shapes on layers.
    /// </summary>
    public class DrawCanvas
        : Canvas
    {
        #region Fields

        /// <summary>
        /// The mode the active service was chosen for. OnModeChanged passes it as the old value to
        /// the undo item before overwriting it, and ChangeEditorService reads it rather than the
        /// Mode property.
        /// </summary>
        private DrawCanvasMode m_inputToolMode;

        /// <summary>
        /// Assigned only through the DynamicRenderer setter, which keeps it in StylusPlugIns and
        /// its RootVisual attached to the real-time ink layer.
        /// </summary>
        private ShapeDynamicRenderer m_dynamicRenderer = null;
        /// <summary>
        /// Inserted into StylusPlugIns in front of the renderer by UpdateDynamicRenderer. When its
        /// StylusPoints is not null, the mouse handlers send those points instead of the bare
        /// pointer position.
        /// </summary>
        private StylusDataProcessingAddin m_stylusDataProcessingAddin = null;

        /// <summary>
        /// All four presenters are Canvas children with equal ZIndex, so the order in which the
        /// constructor adds them is their drawing order.
        /// </summary>
        private InkPresenter m_realtimeDrawingLayer;
        private ShapePresenter m_backgroundLayerPresenter;
        private ShapePresenter m_drawingLayerPresenter;
        private ShapePresenter m_foregroundLayerPresenter;

        /// <summary>
        /// The constructor subscribes DrawingAttributesChanged on the instance it creates here.
        /// UpdateDynamicRenderer replaces this field with a new object from
        /// StrokeAttributes.ToDrawingAttributes whenever the renderer is enabled.
        /// </summary>
        private DrawingAttributes realtimeDrawingAttributes;

        private bool m_userIsDrawing;

        /// <summary>
        /// Built with this canvas and used by CopySelection, Paste and CanPaste to translate
        /// between shapes and clipboard data.
        /// </summary>
        private ClipboardManager m_clipboardManager;
        /// <summary>
        /// Receives the undo items that OnModeChanged, OnFillChanged and OnStrokeAttributesChanged
        /// enqueue; Undo, Redo and the command CanExecute checks query it.
        /// </summary>
        private CommandStack m_commandStack;

        #endregion

        #region Constructor

        /// <summary>
        /// These overrides apply to every DrawCanvas. ClipToBounds keeps shapes drawn past the edge
        /// from painting outside the canvas. Focusable must be true for the Keyboard.Focus calls in
        /// the input handlers to take effect, and the canvas must hold keyboard focus for the
        /// gesture input bindings to fire.
        /// </summary>
        static DrawCanvas()
        {
            ClipToBoundsProperty.OverrideMetadata(typeof(DrawCanvas), new FrameworkPropertyMetadata(true));
            FocusableProperty.OverrideMetadata(typeof(DrawCanvas), new FrameworkPropertyMetadata(true));
            IsHitTestVisibleProperty.OverrideMetadata(typeof(DrawCanvas), new FrameworkPropertyMetadata(true));
        }

        public DrawCanvas()
        {
            // Each child is made non-focusable, so keyboard focus, and with it the command
            // gestures, stays on the canvas itself.
            m_backgroundLayerPresenter = new ShapePresenter();
            m_backgroundLayerPresenter.Focusable = false;
            m_drawingLayerPresenter = new ShapePresenter();
            m_drawingLayerPresenter.Focusable = false;
            m_realtimeDrawingLayer = new InkPresenter();
            m_realtimeDrawingLayer.Focusable = false;
            m_foregroundLayerPresenter = new ShapePresenter();
            m_foregroundLayerPresenter.Focusable = false;
            // Added last-on-top: live ink draws over the current layer's shapes but under the
            // foreground layers.
            Children.Add(m_backgroundLayerPresenter);
            Children.Add(m_drawingLayerPresenter);
            Children.Add(m_realtimeDrawingLayer);
            Children.Add(m_foregroundLayerPresenter);

            realtimeDrawingAttributes = new DrawingAttributes();
            realtimeDrawingAttributes.AttributeChanged += DrawingAttributesChanged;

            // The setter adds the renderer to StylusPlugIns and attaches its RootVisual to the ink
            // presenter. It starts disabled, and UpdateDynamicRenderer only rebuilds attributes
            // while Enabled is true.
            DynamicRenderer = new ShapeDynamicRenderer();
            DynamicRenderer.Enabled = false;

            // This must exist before the next call, which looks the addin up in StylusPlugIns and
            // inserts it.
            m_stylusDataProcessingAddin = new StylusDataProcessingAddin();

            // With the renderer disabled this call only detaches the RootVisual
            // (m_rootVisualAttached starts true), inserts the addin at the renderer's index,
            // giving the order addin then renderer, and leaves the attributes untouched. The
            // cursor is left alone because no service is active yet.
            UpdateDynamicRenderer(Fill, StrokeAttributes);

            m_clipboardManager = new ClipboardManager(this);
            m_commandStack = new CommandStack();

            // Must run in the constructor so each canvas instance owns its command and input
            // bindings.
            InitializeGestures();

            // The property metadata defaults are shared by every canvas, so each canvas starts on
            // a collection and a layer of its own. The current layer is added so it is part of
            // the collection, and the presenters are then filled from it.
            Layers = new LayerCollection();
            // Setting CurrentLayer runs CurrentLayerChanged, which splits the layers before this
            // layer is in the collection, so the drawing presenter isn't given its shapes yet. The
            // explicit OnLayersChanged call below splits again with the layer present.
            CurrentLayer = new Layer();
            Layers.Add(CurrentLayer);
            this.OnLayersChanged(this.Layers);

            // The service of the mode the canvas holds starts here, since a mode binding that
            // keeps the default value never raises ModeChanged.
            m_inputToolMode = Mode;
            // ModeChanged has not run, so m_modeFirstSet is still true and the first later mode
            // change is not recorded for undo. With the default Select mode, this creates and
            // activates the SelectionBoxService.
            ChangeEditorService();
        }

        #endregion

        #region Copy\Paste, Delete, SelectAll, Undo, Redo Functionality

        #region Init

        /// <summary>
        /// All seven commands share the same two static handlers, which tell them apart by
        /// e.Command.
        /// </summary>
        private void InitializeGestures()
        {
            RegisterCommand(ApplicationCommands.Copy, new ExecutedRoutedEventHandler(OnCommandExecuted), new CanExecuteRoutedEventHandler(OnCommandCanExecute),
                                               ApplicationCommands.Copy.InputGestures);
            RegisterCommand(ApplicationCommands.Cut, new ExecutedRoutedEventHandler(OnCommandExecuted), new CanExecuteRoutedEventHandler(OnCommandCanExecute),
                ApplicationCommands.Cut.InputGestures);
            RegisterCommand(ApplicationCommands.Paste, new ExecutedRoutedEventHandler(OnCommandExecuted), new CanExecuteRoutedEventHandler(OnCommandCanExecute),
                ApplicationCommands.Paste.InputGestures);
            RegisterCommand(ApplicationCommands.Delete, new ExecutedRoutedEventHandler(OnCommandExecuted), new CanExecuteRoutedEventHandler(OnCommandCanExecute),
                ApplicationCommands.Delete.InputGestures);
            RegisterCommand(ApplicationCommands.SelectAll, new ExecutedRoutedEventHandler(OnCommandExecuted), new CanExecuteRoutedEventHandler(OnCommandCanExecute),
                ApplicationCommands.SelectAll.InputGestures);
            RegisterCommand(ApplicationCommands.Undo, new ExecutedRoutedEventHandler(OnCommandExecuted), new CanExecuteRoutedEventHandler(OnCommandCanExecute),
                ApplicationCommands.Undo.InputGestures);
            RegisterCommand(ApplicationCommands.Redo, new ExecutedRoutedEventHandler(OnCommandExecuted), new CanExecuteRoutedEventHandler(OnCommandCanExecute),
                ApplicationCommands.Redo.InputGestures);
        }

        #region Register commands and handlers

        /// <summary>
        /// The command binding lets the command reach the handlers when it is routed to this
        /// canvas. Copying each of the command's default gestures (Ctrl+C for Copy, for instance)
        /// into InputBindings makes the keys fire the command while the canvas has focus.
        /// </summary>
        private void RegisterCommand(ICommand command, ExecutedRoutedEventHandler executedRoutedEventHandler, CanExecuteRoutedEventHandler canExecuteRoutedEventHandler,
                                     InputGestureCollection inputGestures)
        {
            CommandBindings.Add(
                new CommandBinding(command,
                                   executedRoutedEventHandler,
                                   canExecuteRoutedEventHandler
                    ));

            for (int i = 0; i < inputGestures.Count; i++)
                InputBindings.Add(
                    new InputBinding(command, inputGestures[i])
                    );
        }

        #region OnCommandExecuted

        /// <summary>
        /// The sender is the canvas whose binding caught the command; for any other sender, or a
        /// disabled canvas, nothing happens. Only Paste is wrapped. A clipboard access failure, a
        /// XAML parse failure or an ArgumentException ends the paste without the exception leaving
        /// this handler, but Paste's ClearSelection may already have run by then.
        /// </summary>
        static void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ICommand command = e.Command;

            DrawCanvas drawCanvas = sender as DrawCanvas;

            if (drawCanvas != null && drawCanvas.IsEnabled)
            {
                if (command == ApplicationCommands.Undo)
                {
                    drawCanvas.Undo();
                }
                else if (command == ApplicationCommands.Redo)
                {
                    drawCanvas.Redo();
                }
                else if (command == ApplicationCommands.Delete)
                {
                    drawCanvas.DeleteCurrentSelection();
                }
                else if (command == ApplicationCommands.Cut)
                {
                    drawCanvas.CutSelection();
                }
                else if (command == ApplicationCommands.Copy)
                {
                    drawCanvas.CopySelection();
                }
                else if (command == ApplicationCommands.SelectAll)
                {
                    drawCanvas.SelectAll();
                }
                else if (command == ApplicationCommands.Paste)
                {
                    try
                    {
                        drawCanvas.Paste();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        //clipboard occasionallly returns access denied
                    }
                    catch (System.Windows.Markup.XamlParseException)
                    {
                        //invalid format - no shape object
                    }
                    catch (System.ArgumentException)
                    {
                        //unknown conversion
                    }
                }
            }
        }

        #endregion

        #region OnCommandCanExecute

        /// <summary>
        /// Every command needs an enabled canvas with a CurrentLayer. Delete, Cut and Copy also
        /// need a selection, SelectAll needs at least one shape in the current layer, Paste asks
        /// the clipboard, and Undo and Redo ask the CommandStack.
        /// </summary>
        static void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ICommand command = e.Command;

            DrawCanvas drawCanvas = sender as DrawCanvas;

            if (drawCanvas != null && drawCanvas.IsEnabled && drawCanvas.CurrentLayer != null)
            {
                if (command == ApplicationCommands.Delete || command == ApplicationCommands.Cut || command == ApplicationCommands.Copy)
                {
                    e.CanExecute = drawCanvas.CurrentLayer.SelectedShapes.Count > 0;
                }
                else if (command == ApplicationCommands.Paste)
                {
                    try
                    {
                        e.CanExecute = drawCanvas.CanPaste();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        //clipboard occasionallly returns access denied
                        e.CanExecute = false;
                    }
                }
                else if (command == ApplicationCommands.SelectAll)
                {
                    e.CanExecute = drawCanvas.CurrentLayer.Shapes.Count > 0;
                }
                else if (command == ApplicationCommands.Undo)
                {
                    e.CanExecute = drawCanvas.CommandStack.CanUndo;
                }
                else if (command == ApplicationCommands.Redo)
                {
                    e.CanExecute = drawCanvas.CommandStack.CanRedo;
                }
            }
            else
            {
                // A disabled canvas or a null CurrentLayer turns off all seven commands.
                e.CanExecute = false;
            }

            // Handled is set for Cut, Copy and Paste whatever CanExecute came out as, so even a
            // false answer for these commands stays with the canvas and the query is not routed
            // on.
            if (command == ApplicationCommands.Cut || command == ApplicationCommands.Copy || command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        #endregion

        #endregion

        #endregion

        #region ClearSelection

        /// <summary>
        /// Paste calls this before reading the clipboard and again, outside Select mode, after
        /// adding the pasted shapes.
        /// </summary>
        public void ClearSelection()
        {
            if (CurrentLayer.SelectedShapes.Count > 0)
            {
                CurrentLayer.SelectedShapes.Clear();
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// The removal reads the selection to learn what to delete, so it must come before the
        /// Clear. Clearing first would leave nothing to remove. The selection is then emptied so it
        /// does not keep shapes that are no longer in the layer.
        /// </summary>
        public void DeleteCurrentSelection()
        {
            if (CurrentLayer.SelectedShapes.Count > 0)
            {
                CurrentLayer.Shapes.Remove(CurrentLayer.SelectedShapes);
                CurrentLayer.SelectedShapes.Clear();
            }
        }

        #endregion

        #region SelectAll

        /// <summary>
        /// On a layer with no shapes nothing changes, not even the mode. Otherwise the canvas
        /// switches to Select mode first; after the first mode change this enqueues a mode undo
        /// item and activates the selection service. The selection is then replaced by every shape
        /// in the current layer.
        /// </summary>
        public void SelectAll()
        {
            if (CurrentLayer.Shapes.Count > 0)
            {
                if (Mode != DrawCanvasMode.Select)
                    Mode = DrawCanvasMode.Select;

                CurrentLayer.SelectedShapes.Clear();
                CurrentLayer.SelectedShapes.Add(CurrentLayer.Shapes);
            }
        }

        #endregion

        #region Cut

        /// <summary>
        /// The delete does not depend on the copy's result: if ClipboardManager produced no format,
        /// the selection is still removed.
        /// </summary>
        public void CutSelection()
        {
            CopySelection();
            DeleteCurrentSelection();
        }

        #endregion

        #region Copy

        /// <summary>
        /// ClipboardManager fills the DataObject from the selection and reports the format it
        /// wrote. The system clipboard is only replaced when some format was written, so copying
        /// with nothing copyable leaves the old clipboard content. Passing true keeps the data on
        /// the clipboard after the application exits.
        /// </summary>
        [SecurityCritical]
        public void CopySelection()
        {
            DataObject dataObject = new DataObject();
            ValidClipboardFormats copyFormat = ClipboardManager.CopySelectedData(dataObject);

            if (copyFormat != ValidClipboardFormats.None)
            {
                System.Windows.Clipboard.SetDataObject(dataObject, true);
            }
        }

        #endregion

        #region Paste

        /// <summary>
        /// Places the pasted shapes so that their combined bounds start at the canvas origin.
        /// </summary>
        public void Paste()
        {
            Paste(new Point(0, 0));
        }

        /// <summary>
        /// The pasted shapes are shifted so that the top-left of their combined bounds lands on
        /// point. For example, bounds starting at (50, 30) pasted at (10, 20) give offsets of
        /// -50+10 = -40 and -30+20 = -10. The shapes are added to the current layer and selected.
        /// Outside Select mode the selection is cleared again, so draw and erase modes are never
        /// left with a selection. A clipboard ExternalException, which includes COMException, ends
        /// the paste with nothing changed.
        /// </summary>
        public void Paste(Point point)
        {
            System.Windows.IDataObject iData;

            try
            {
                iData = System.Windows.Clipboard.GetDataObject(); // retrieves the IDataObject interface of the DataObject 
            }
            catch (ExternalException)
            {
                return;
            }

            // When the clipboard holds no data object, the paste does nothing and the current
            // selection is kept.
            if (iData != null)
            {
                // The old selection is cleared before the data is parsed, so it is gone even when
                // nothing gets pasted or PasteData throws.
                ClearSelection();

                ShapeCollection shapes = new ShapeCollection();
                // Passed by ref, so PasteData may hand back a different collection. An empty
                // result leaves the layer unchanged.
                ClipboardManager.PasteData(iData, ref shapes);

                if (shapes.Count > 0)
                {
                    Matrix offsetMatrix = Matrix.Identity;
                    Rect bounds = shapes.GetBounds();
                    offsetMatrix.OffsetX = -bounds.Left + point.X;
                    offsetMatrix.OffsetY = -bounds.Top + point.Y;

                    shapes.Transform(offsetMatrix);

                    CurrentLayer.Shapes.Add(shapes);

                    if (CurrentLayer.Shapes.Count > 0)
                    {
                        CurrentLayer.SelectedShapes.Clear();
                        CurrentLayer.SelectedShapes.Add(shapes);
                    }

                    if (Mode != DrawCanvasMode.Select)
                        ClearSelection();
                }
            }
        }

        private ClipboardManager ClipboardManager
        {
            get
            {
                return m_clipboardManager;
            }
        }

        /// <summary>
        /// Returns false when the clipboard cannot be read or holds no data object; otherwise the
        /// answer comes from ClipboardManager.CanPaste. Callers on the command path also catch
        /// COMException here.
        /// </summary>
        private bool CanPaste()
        {
            bool canPaste = false;

            System.Windows.IDataObject iData;

            try
            {
                iData = System.Windows.Clipboard.GetDataObject(); // retrieves the IDataObject interface of the DataObject 
            }
            catch (ExternalException)
            {
                return false;
            }


            if (iData != null)
            {
                canPaste = ClipboardManager.CanPaste(iData);


            }

            return canPaste;
        }

        #endregion

        #endregion


        #region Properties

        #region Mode

        public DrawCanvasMode Mode
        {
            get { return (DrawCanvasMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Mode.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ModeProperty =
          DependencyProperty.Register("Mode", typeof(DrawCanvasMode), typeof(DrawCanvas),
          new PropertyMetadata(DrawCanvasMode.Select, new PropertyChangedCallback(ModeChanged)));

        /// <summary>
        /// Forwards only when the new mode differs from the old one, so an equal value never swaps
        /// services or records an undo item.
        /// </summary>
        private static void ModeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            DrawCanvas drawCanvas = (DrawCanvas)dependencyObject;

            if ((DrawCanvasMode)e.NewValue != (DrawCanvasMode)e.OldValue)
                drawCanvas.OnModeChanged((DrawCanvasMode)e.NewValue);
        }

        /// <summary>
        /// Set false by the first OnModeChanged, so only mode changes after the first one are
        /// recorded for undo.
        /// </summary>
        private bool m_modeFirstSet = true;

        /// <summary>
        /// The undo item is built before m_inputToolMode is overwritten, because the field is its
        /// only source for the previous mode. After the update, ChangeEditorService swaps to the
        /// service for the new mode.
        /// </summary>
        protected virtual void OnModeChanged(DrawCanvasMode newValue)
        {
            if (!m_modeFirstSet)
            {
                CommandStack.Enqueue(new DrawCanvasModeCI(CommandStack, this, newValue, m_inputToolMode));
            }
            m_modeFirstSet = false;
            m_inputToolMode = newValue;

            ChangeEditorService();
        }

        #endregion

        #region Fill

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        /// Black is the fill the dynamic renderer gets at construction, before any Fill change.
        /// </summary>
        public static readonly DependencyProperty FillProperty =
         DependencyProperty.Register("Fill", typeof(Brush), typeof(DrawCanvas),
         new PropertyMetadata(Brushes.Black, new PropertyChangedCallback(FillChanged)));

        /// <summary>
        /// Setting Fill to null stores null in the property but skips OnFillChanged, so the
        /// renderer and the selected shapes keep the previous brush.
        /// </summary>
        private static void FillChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            DrawCanvas drawCanvas = (DrawCanvas)dependencyObject;

            if (e.NewValue != null && e.NewValue != e.OldValue)
                drawCanvas.OnFillChanged((Brush)e.NewValue, (Brush)e.OldValue);
        }

        /// <summary>
        /// Cleared by the first OnFillChanged, so the first accepted Fill change is not put on the
        /// CommandStack.
        /// </summary>
        private bool m_paintFirstSet = true;

        /// <summary>
        /// The new brush goes to the dynamic renderer for live strokes and becomes the StrokeBrush
        /// of every selected shape. Fill therefore recolours the selection as well as future
        /// drawing.
        /// </summary>
        protected virtual void OnFillChanged(Brush newValue, Brush oldValue)
        {
            if (!m_paintFirstSet)
            {
                CommandStack.Enqueue(new FillCI(CommandStack, this, newValue, oldValue));
            }
            m_paintFirstSet = false;
            UpdateDynamicRenderer(newValue, StrokeAttributes);
            if (CurrentLayer.SelectedShapes.Count > 0)
            {
                foreach (BaseShape shape in CurrentLayer.SelectedShapes)
                {
                    shape.StrokeBrush = newValue;
                }
            }
            SetValue(FillProperty, newValue);
        }

        #endregion

        #region StrokeAttributes

        public StrokeAttributes StrokeAttributes
        {
            get { return (StrokeAttributes)GetValue(StrokeAttributesProperty); }
            set { SetValue(StrokeAttributesProperty, value); }
        }

        /// <summary>
        /// The metadata default is a single instance shared by every canvas. It never passes
        /// through OnStrokeAttributesChanged, so its PropertyChanged is not observed until another
        /// instance is assigned.
        /// </summary>
        public static readonly DependencyProperty StrokeAttributesProperty =
         DependencyProperty.Register("StrokeAttributes", typeof(StrokeAttributes), typeof(DrawCanvas),
         new PropertyMetadata(new StrokeAttributes(), new PropertyChangedCallback(StrokeAttributesChanged)));

        /// <summary>
        /// As with Fill, null or reference-equal values are not forwarded, and a null value leaves
        /// the renderer and the selection as they were.
        /// </summary>
        private static void StrokeAttributesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            DrawCanvas drawCanvas = (DrawCanvas)dependencyObject;

            if (e.NewValue != null && e.NewValue != e.OldValue)
                drawCanvas.OnStrokeAttributesChanged((StrokeAttributes)e.NewValue, (StrokeAttributes)e.OldValue);
        }

        /// <summary>
        /// Cleared by the first OnStrokeAttributesChanged, so only later replacements are recorded
        /// for undo.
        /// </summary>
        private bool m_inkFirstSet = true;

        /// <summary>
        /// Only replacing the whole StrokeAttributes object enqueues a ShapeAttributesCI. The new
        /// object is handed to the renderer together with the current Fill, and every selected
        /// shape gets the same instance.
        /// </summary>
        protected virtual void OnStrokeAttributesChanged(StrokeAttributes newValue, StrokeAttributes oldValue)
        {
            if (!m_inkFirstSet)
            {
                CommandStack.Enqueue(new ShapeAttributesCI(CommandStack, this, newValue, oldValue));
            }
            m_inkFirstSet = false;

            // The handler moves from the old attributes to the new ones, so that edits made inside
            // the attributes object, not just a replacement of it, also reach the renderer and the
            // selection.
            if (oldValue != null)
                oldValue.PropertyChanged -= new PropertyChangedEventHandler(StrokeAttributesPropertyChanged);
            newValue.PropertyChanged += new PropertyChangedEventHandler(StrokeAttributesPropertyChanged);

            UpdateDynamicRenderer(Fill, newValue);

            if (this.CurrentLayer.SelectedShapes.Count > 0)
            {
                foreach (BaseShape shape in CurrentLayer.SelectedShapes)
                {
                    shape.StrokeAttributes = newValue;
                }
            }

            SetValue(StrokeAttributesProperty, newValue);
        }

        /// <summary>
        /// Runs when a property inside the current StrokeAttributes object changes. It refreshes
        /// the renderer and re-assigns the object to every selected shape. No undo item is enqueued
        /// for these inner edits.
        /// </summary>
        private void StrokeAttributesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDynamicRenderer(Fill, StrokeAttributes);

            if (this.CurrentLayer.SelectedShapes.Count > 0)
            {
                foreach (BaseShape shape in CurrentLayer.SelectedShapes)
                {
                    shape.StrokeAttributes = StrokeAttributes;
                }
            }
        }

        #endregion

        #region Layers

        public LayerCollection Layers
        {
            get { return (LayerCollection)GetValue(LayersProperty); }
            set { SetValue(LayersProperty, value); }
        }

        /// <summary>
        /// Like the other reference-type defaults here, this collection would be shared by all
        /// canvases; the constructor replaces it with one of its own.
        /// </summary>
        public static readonly DependencyProperty LayersProperty =
         DependencyProperty.Register("Layers", typeof(LayerCollection), typeof(DrawCanvas),
         new PropertyMetadata(new LayerCollection(), new PropertyChangedCallback(LayersChanged)));

        /// <summary>
        /// The canvas follows the collection it shows, so layers added, removed or moved in the
        /// layers panel are split again at once.
        /// </summary>
        private static void LayersChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            DrawCanvas drawCanvas = (DrawCanvas)dependencyObject;
            // The subscription moves from the old collection to the new one, so a collection that
            // is no longer shown stops triggering splits.
            if (e.OldValue != null)
                ((LayerCollection)e.OldValue).CollectionChanged -= drawCanvas.OnLayerCollectionChanged;
            if (e.NewValue != null)
                ((LayerCollection)e.NewValue).CollectionChanged += drawCanvas.OnLayerCollectionChanged;
            // A null collection is passed on but ignored by OnLayersChanged, so the presenters
            // keep their last split.
            drawCanvas.OnLayersChanged((LayerCollection)e.NewValue);
        }

        /// <summary>
        /// Every kind of change (add, remove, move, reset) re-splits the whole collection rather
        /// than patching the presenters.
        /// </summary>
        private void OnLayerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateLayers(this.Layers);
        }

        protected virtual void OnLayersChanged(LayerCollection newValue)
        {
            if (newValue == null)
                return;

            UpdateLayers(newValue);

            SetValue(LayersProperty, newValue);
        }

        #endregion

        #region CurrentLayer

        public Layer CurrentLayer
        {
            get { return (Layer)GetValue(CurrentLayerProperty); }
            set { SetValue(CurrentLayerProperty, value); }
        }

        public static readonly DependencyProperty CurrentLayerProperty =
         DependencyProperty.Register("CurrentLayer", typeof(Layer), typeof(DrawCanvas),
         new PropertyMetadata(new Layer(), new PropertyChangedCallback(CurrentLayerChanged)));

        /// <summary>
        /// Always asks for a re-split, since a different current layer changes which layers count
        /// as below and above it.
        /// </summary>
        private static void CurrentLayerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            DrawCanvas drawCanvas = (DrawCanvas)dependencyObject;
            Layer newValue = (Layer)e.NewValue;

            drawCanvas.OnCurrentLayerChanged(newValue, true);
        }

        /// <summary>
        /// A null layer is ignored. If no renderer exists, a disabled one is created through the
        /// setter so it is placed in StylusPlugIns and on the ink layer before the split.
        /// </summary>
        protected virtual void OnCurrentLayerChanged(Layer newValue, bool invalidateLayers)
        {
            if (newValue == null)
                return;

            if (DynamicRenderer == null)
            {
                this.DynamicRenderer = new ShapeDynamicRenderer();
                this.DynamicRenderer.Enabled = false;
            }

            SetValue(CurrentLayerProperty, newValue);

            if (invalidateLayers)
                UpdateLayers(this.Layers);
        }

        /// <summary>
        /// Visible layers before the current layer go to the background, and those after it go to
        /// the foreground. For example, with layers A, B, C, D, current C and B hidden, the
        /// background gets A's shapes, the drawing presenter gets C's collection and the foreground
        /// gets D's. If the current layer is hidden or missing, every visible layer goes to the
        /// background. The active service is deactivated during the rebuild and activated
        /// afterwards.
        /// </summary>
        private void UpdateLayers(IList<Layer> layerCollection)
        {
            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.Deactivate();

            bool currentProceed = false;

            // Background and foreground get fresh collections that gather several layers' shapes.
            // The drawing presenter is never cleared, because its Shapes is the current layer's
            // own collection and clearing it would empty the layer.
            m_backgroundLayerPresenter.Shapes.Clear();
            m_backgroundLayerPresenter.Shapes = new ShapeCollection();

            m_foregroundLayerPresenter.Shapes.Clear();
            m_foregroundLayerPresenter.Shapes = new ShapeCollection();

            for (int layerIndex = 0; layerIndex < layerCollection.Count; layerIndex++)
            {
                Layer layer = layerCollection[layerIndex];

                if (!layer.Visible)
                    continue;

                if (layer == this.CurrentLayer)
                {
                    currentProceed = true;
                    // The presenter is handed the layer's collection itself, not a copy, so shapes
                    // the services add to the layer appear without another split.
                    m_drawingLayerPresenter.Shapes = layer.Shapes;
                }
                else if (currentProceed)
                {
                    m_foregroundLayerPresenter.Shapes.Add(layer.Shapes);
                }
                else // no current, yet
                {
                    m_backgroundLayerPresenter.Shapes.Add(layer.Shapes);
                }
            }

            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.Activate();
        }

        private InkPresenter RealtimeDrawingLayer
        {
            get
            {
                return m_realtimeDrawingLayer;
            }
        }

        /// <summary>
        /// Renders a white rectangle of the canvas size and, on top of it, the background-layer
        /// shapes in their own coordinates, without the zoom transform. The current and foreground
        /// layers are not included. At 96 DPI one device-independent unit is one pixel, so an
        /// 800x600 canvas gives an 800x600 bitmap.
        /// </summary>
        internal Brush GetBackGroundBrush()
        {
            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawRectangle(Brushes.White, null, new Rect(0, 0, ActualWidth, ActualHeight));
                foreach (BaseShape shape in m_backgroundLayerPresenter.Shapes)
                {
                    shape.Render(drawingContext);
                }
            }


            RenderTargetBitmap rtb = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(drawingVisual);

            // No tiling, no stretch, top-left alignment and an unbounded absolute viewport place
            // the image once at the origin at its natural size. Freezing makes the brush
            // read-only.
            ImageBrush b = new ImageBrush(rtb);
            b.TileMode = TileMode.None;
            b.Stretch = Stretch.None;
            b.AlignmentX = AlignmentX.Left;
            b.AlignmentY = AlignmentY.Top;
            b.ViewportUnits = BrushMappingMode.Absolute;
            b.Viewport = new Rect(0, 0, Double.PositiveInfinity, Double.PositiveInfinity);
            b.Freeze();

            return b;
        }

        #endregion

        #region ZoomFactor

        public double ZoomFactor
        {
            get { return (double)GetValue(ZoomFactorProperty); }
            set { SetValue(ZoomFactorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ZoomFactor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ZoomFactorProperty =
            DependencyProperty.Register("ZoomFactor", typeof(double), typeof(DrawCanvas), new PropertyMetadata(1.0, new PropertyChangedCallback(ZoomFactorChanged)));

        /// <summary>
        /// The same scale goes on the three shape presenters as a LayoutTransform; the real-time
        /// ink presenter is not scaled. The centre comes from the canvas size at the moment of the
        /// change: a zoom of 2 on an 800x600 canvas gives ScaleTransform(2, 2, 400, 300).
        /// </summary>
        private static void ZoomFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DrawCanvas drawCanvas = (DrawCanvas)d;
            double newValue = (double)e.NewValue;

            drawCanvas.m_backgroundLayerPresenter.LayoutTransform = new ScaleTransform(newValue, newValue, drawCanvas.ActualWidth / 2, drawCanvas.ActualHeight / 2);
            drawCanvas.m_drawingLayerPresenter.LayoutTransform = new ScaleTransform(newValue, newValue, drawCanvas.ActualWidth / 2, drawCanvas.ActualHeight / 2);
            drawCanvas.m_foregroundLayerPresenter.LayoutTransform = new ScaleTransform(newValue, newValue, drawCanvas.ActualWidth / 2, drawCanvas.ActualHeight / 2);
        }

        #endregion

        #region ActiveCanvasEditModeService

        /// <summary>
        /// The service that receives stylus and mouse points. In this class it is set by
        /// ChangeEditorService and briefly deactivated by UpdateLayers.
        /// </summary>
        internal DrawCanvasEditModeService ActiveCanvasEditModeService
        {
            get { return m_activeCanvasEditModeService; }
            set { m_activeCanvasEditModeService = value; }
        }

        DrawCanvasEditModeService m_activeCanvasEditModeService;

        /// <summary>
        /// Each service is created on first use and then kept for the canvas's lifetime, so
        /// switching modes back and forth reuses the same object. The erase and selection getters
        /// below work the same way.
        /// </summary>
        internal PencilDrawService PencilDrawService
        {
            get
            {
                if (m_PencilDrawService == null)
                    m_PencilDrawService = new PencilDrawService(this);

                return m_PencilDrawService;
            }
        }

        internal PencilEraseService PencilEraseService
        {
            get
            {
                if (m_PencilEraseService == null)
                    m_PencilEraseService = new PencilEraseService(this);

                return m_PencilEraseService;
            }
        }

        internal SelectionBoxService SelectionBoxService
        {
            get
            {
                if (m_SelectionBoxService == null)
                    m_SelectionBoxService = new SelectionBoxService(this);

                return m_SelectionBoxService;
            }
        }

        PencilDrawService m_PencilDrawService;
        PencilEraseService m_PencilEraseService;
        SelectionBoxService m_SelectionBoxService;

        /// <summary>
        /// A mode outside these three returns null, which leaves the canvas with no active service:
        /// the input handlers skip their calls and the cursor stays as it was.
        /// </summary>
        private DrawCanvasEditModeService GetEditorService(DrawCanvasMode mode)
        {
            switch (mode)
            {
                case DrawCanvasMode.Select:
                    return SelectionBoxService;

                case DrawCanvasMode.Draw:
                    return PencilDrawService;

                case DrawCanvasMode.Erase:
                    return PencilEraseService;

                default:
                    return null;
            }
        }

        /// <summary>
        /// The old service is deactivated before the new one is activated, so the two are never
        /// active together. The cursor then follows the new service.
        /// </summary>
        private void ChangeEditorService()
        {
            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.Deactivate();

            ActiveCanvasEditModeService = GetEditorService(m_inputToolMode);

            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.Activate();

            InvalidateCursor(ActiveCanvasEditModeService);
        }

        #endregion

        #region DynamicRenderer
        #region StylusDataProcessingAddin
        internal StylusDataProcessingAddin StylusDataProcessingAddin
        {
            get
            {
                return m_stylusDataProcessingAddin;
            }
        }
        #endregion

        /// <summary>
        /// Reads the field without the thread check that the DynamicRenderer getter makes.
        /// </summary>
        internal ShapeDynamicRenderer InternalDynamicRenderer
        {
            get
            {
                return m_dynamicRenderer;
            }
        }

        /// <summary>
        /// The getter and setter call VerifyAccess, so both throw when used off the canvas's
        /// dispatcher thread.
        /// </summary>
        protected ShapeDynamicRenderer DynamicRenderer
        {
            get
            {
                VerifyAccess();
                return InternalDynamicRenderer;
            }
            set
            {
                VerifyAccess();
                // Setting null or the renderer already installed does nothing.
                if (object.ReferenceEquals(value, m_dynamicRenderer) || value == null)
                    return;

                // A replacement takes the old renderer's position, so plug-ins in front of it keep
                // their place: with the addin first and the old renderer second, the new renderer
                // goes back into second place.
                int indexOfDefaultRenderer = -1;
                if (m_dynamicRenderer != null)
                {
                    indexOfDefaultRenderer = StylusPlugIns.IndexOf(m_dynamicRenderer);
                    if (indexOfDefaultRenderer != -1)
                        StylusPlugIns.RemoveAt(indexOfDefaultRenderer);

                    // The old renderer's live-ink visual is removed so only the current renderer's
                    // ink shows.
                    RealtimeDrawingLayer.DetachVisuals(m_dynamicRenderer.RootVisual);
                }

                m_dynamicRenderer = value;
                // The new renderer starts from the canvas's current drawing attributes, fill and
                // stroke attributes, not from its own defaults.
                m_dynamicRenderer.DrawingAttributes = realtimeDrawingAttributes;
                m_dynamicRenderer.Fill = Fill;
                m_dynamicRenderer.StrokeAttributes = StrokeAttributes;

                if (indexOfDefaultRenderer != -1)
                    StylusPlugIns.Insert(indexOfDefaultRenderer, m_dynamicRenderer);
                else
                    // Otherwise just put this one at the end.
                    StylusPlugIns.Add(m_dynamicRenderer);

                RealtimeDrawingLayer.AttachVisuals(m_dynamicRenderer.RootVisual, m_dynamicRenderer.DrawingAttributes);
            }
        }

        /// <summary>
        /// The ink presenter is given the attributes when a visual is attached, so a change inside
        /// them is applied by detaching and attaching the visual again.
        /// </summary>
        private void DrawingAttributesChanged(object sender, PropertyDataChangedEventArgs e)
        {
            RealtimeDrawingLayer.DetachVisuals(m_dynamicRenderer.RootVisual);
            RealtimeDrawingLayer.AttachVisuals(m_dynamicRenderer.RootVisual, m_dynamicRenderer.DrawingAttributes);
        }

        internal void UpdateDynamicRenderer()
        {
            UpdateDynamicRenderer(Fill, StrokeAttributes);
        }

        /// <summary>
        /// Tracks whether the renderer's RootVisual is on the ink layer, so UpdateDynamicRenderer
        /// detaches it only once. It starts true because the DynamicRenderer setter in the
        /// constructor attached it.
        /// </summary>
        private bool m_rootVisualAttached = true;

        /// <summary>
        /// When true, UpdateDynamicRenderer still updates stroke attributes but leaves the
        /// renderer's Fill, UseSolidColor and the colour of the live drawing attributes as they
        /// were.
        /// </summary>
        internal bool LockPaintAttributes
        {
            get { return m_LockPaintAttributes; }
            set { m_LockPaintAttributes = value; }
        }

        private bool m_LockPaintAttributes = false;

        /// <summary>
        /// The RootVisual is detached first and is attached again only while the renderer is
        /// enabled, so a disabled renderer's live ink stays off the ink layer.
        /// </summary>
        internal void UpdateDynamicRenderer(Brush fill, StrokeAttributes strokeAttributes)
        {
            if (DynamicRenderer == null)
                return;

            if (m_rootVisualAttached)
            {
                RealtimeDrawingLayer.DetachVisuals(DynamicRenderer.RootVisual);
                m_rootVisualAttached = false;
            }

            // insert StylusDataProcessingAddin before DynamicRenderer
            if (!StylusPlugIns.Contains(StylusDataProcessingAddin))
            {
                // The addin is inserted at the renderer's index, which pushes the renderer back
                // one place: the addin sees stylus data before the renderer does.
                int indexOfDefaultRenderer = StylusPlugIns.IndexOf(DynamicRenderer);
                StylusPlugIns.Insert(indexOfDefaultRenderer, StylusDataProcessingAddin);
            }

            //StrokeAttributes
            if (this.InternalDynamicRenderer.Enabled)
            {
                // The live drawing attributes are rebuilt from the stroke attributes on each call,
                // replacing the previous object.
                realtimeDrawingAttributes = strokeAttributes.ToDrawingAttributes();

                if (!m_LockPaintAttributes)
                {
                    if (fill is SolidColorBrush)
                    {
                        SolidColorBrush scb = (fill as SolidColorBrush);

                        // A solid brush's colour keeps its ScRGB channels and takes its alpha from
                        // the stroke opacity. For example, a fill of ScRGB (1, 0, 0) with Opacity
                        // 0.5 becomes ScA 0.5, ScR 1, ScG 0, ScB 0. Other brush types set
                        // UseSolidColor to false and leave colouring to the renderer's Fill.
                        scb = new SolidColorBrush(Color.FromScRgb(strokeAttributes.Opacity, scb.Color.ScR, scb.Color.ScG, scb.Color.ScB));

                        realtimeDrawingAttributes.Color = scb.Color;

                        DynamicRenderer.UseSolidColor = true;
                    }
                    else
                    {
                        DynamicRenderer.UseSolidColor = false;
                    }

                    DynamicRenderer.Fill = fill;
                }

                DynamicRenderer.DrawingAttributes = realtimeDrawingAttributes;
                DynamicRenderer.StrokeAttributes = strokeAttributes;
                StylusDataProcessingAddin.StrokeAttributes = strokeAttributes;

                RealtimeDrawingLayer.AttachVisuals(DynamicRenderer.RootVisual, realtimeDrawingAttributes);
                m_rootVisualAttached = true;
            }

            InvalidateCursor(ActiveCanvasEditModeService);
        }

        #endregion

        #region IsPressed

        internal bool UserIsDrawing
        {
            get
            {
                return m_userIsDrawing;
            }
            set
            {
                m_userIsDrawing = value;
            }
        }

        #endregion

        #endregion

        #region Mouse and Stylus handling

        #region OnStylusDown

        /// <summary>
        /// Focus brings the keyboard gestures to this canvas. Capture keeps moves and the stylus-up
        /// event coming here when the pen leaves the canvas. The points are taken in this canvas's
        /// coordinates.
        /// </summary>
        protected override void OnStylusDown(StylusDownEventArgs e)
        {
            base.OnStylusDown(e);

            Keyboard.Focus(this);
            Stylus.Capture(this);

            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.AddStylusPoints(e.GetStylusPoints(this));
        }

        #endregion

        #region OnStylusMove

        protected override void OnStylusMove(StylusEventArgs e)
        {
            base.OnStylusMove(e);

            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.AddStylusPoints(e.GetStylusPoints(this));
        }

        #endregion

        #region OnStylusInAirMove

        /// <summary>
        /// Hover points go to StylusIsInAir, not AddStylusPoints, so the service can tell them from
        /// drawn points.
        /// </summary>
        protected override void OnStylusInAirMove(StylusEventArgs e)
        {
            base.OnStylusInAirMove(e);

            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.StylusIsInAir(e.GetStylusPoints(this));
        }

        #endregion

        #region OnStylusUp

        /// <summary>
        /// Commit(true) ends the stroke or gesture, then the capture taken on stylus-down is
        /// released.
        /// </summary>
        protected override void OnStylusUp(StylusEventArgs e)
        {
            base.OnStylusUp(e);

            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.Commit(true);

            Stylus.Capture(null);
        }

        #endregion

        #region OnMouseLeftButtonDown

        /// <summary>
        /// Mouse events promoted from stylus input carry a StylusDevice and are skipped, because
        /// the stylus overrides already handled that input. For a real mouse, the addin's
        /// StylusPoints are used when present; otherwise a one-point collection is made at the
        /// pointer position.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if (e.StylusDevice != null)
                return;

            Keyboard.Focus(this);
            Mouse.Capture(this);

            StylusPointCollection spc;
            if (StylusDataProcessingAddin == null || StylusDataProcessingAddin.StylusPoints == null)
            {
                Point p = e.GetPosition(this);

                spc = new StylusPointCollection(new Point[] { p });
            }
            else
            {
                spc = StylusDataProcessingAddin.StylusPoints;
            }

            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.AddStylusPoints(spc);
        }

        #endregion

        #region OnMouseMove

        /// <summary>
        /// With the button released, a copy of the one-point collection goes to StylusIsInAir and
        /// the addin is not consulted. While the button is held, the addin's points, when present,
        /// replace the pointer position as in the button-down handler.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.StylusDevice != null)
                return;

            StylusPointCollection spc;
            Point p = e.GetPosition(this);
            spc = new StylusPointCollection(new Point[] { p });

            if (e.LeftButton == MouseButtonState.Released)
            {
                if (ActiveCanvasEditModeService != null)
                    ActiveCanvasEditModeService.StylusIsInAir(new StylusPointCollection(spc));
            }
            else
            {
                if (StylusDataProcessingAddin != null && StylusDataProcessingAddin.StylusPoints != null)
                {
                    spc = StylusDataProcessingAddin.StylusPoints;
                }

                if (ActiveCanvasEditModeService != null)
                    ActiveCanvasEditModeService.AddStylusPoints(spc);
            }
        }

        #endregion

        #region OnLeftButtonUp

        /// <summary>
        /// Pen-promoted events are skipped as in the other mouse handlers. A mouse release commits
        /// the service's work and releases the capture taken on button-down.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (e.StylusDevice != null)
                return;

            if (ActiveCanvasEditModeService != null)
                ActiveCanvasEditModeService.Commit(true);

            Mouse.Capture(null);
        }

        #endregion

        #region InvalidateCursor

        /// <summary>
        /// A null service leaves the current cursor in place.
        /// </summary>
        internal void InvalidateCursor(DrawCanvasEditModeService canvasEditModeService)
        {
            if (canvasEditModeService != null)
                Cursor = canvasEditModeService.Cursor;
        }

        #endregion

        #endregion

        #region Invalidated event

        /// <summary>
        /// Raised after each arrange pass of the canvas.
        /// </summary>
        public event EventHandler Invalidated;

        #endregion

        #region ArrangeOverride

        /// <summary>
        /// The cursor is refreshed on every arrange, and Invalidated is raised only after the base
        /// arrange, so handlers see the children at their final positions.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            InvalidateCursor(ActiveCanvasEditModeService);

            Size size = base.ArrangeOverride(arrangeSize);

            if (Invalidated != null)
                Invalidated(this, EventArgs.Empty);

            return size;
        }

        #endregion

        #region MeasureOverride

        /// <summary>
        /// The cursor is also refreshed on every measure pass.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            InvalidateCursor(ActiveCanvasEditModeService);

            return base.MeasureOverride(constraint);
        }

        #endregion

        #region Undo Redo

        internal CommandStack CommandStack
        {
            get
            {
                return m_commandStack;
            }
        }

        /// <summary>
        /// Calling Undo with nothing to undo does nothing; Redo below is guarded the same way.
        /// </summary>
        public void Undo()
        {
            if (m_commandStack.CanUndo)
            {
                m_commandStack.Undo();
            }
        }

        public void Redo()
        {
            if (m_commandStack.CanRedo)
            {
                m_commandStack.Redo();
            }
        }

        #endregion

    }
}
