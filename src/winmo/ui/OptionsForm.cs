/*
 * Builds the options dialog and writes the choices back on request. For each option, a helper
 * supplies the choices and the index of the current value, and addChoice turns them into a label
 * over a locked drop-down. After OK, the caller's call to save copies the selections into Options
 * and persists them. save then applies the locale and the location state and posts a change event.
 * The form itself never saves.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.client;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.location;
using com.prirevia.mobile.model.ui;
using com.prirevia.mobile.winmo.core;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// The user's options as drop-downs: initial zoom of pages, text and images, language, sync
    /// method, and the use of location. OK closes with DialogResult.OK; the caller then calls save.
    /// </summary>
    public class OptionsForm : VLayoutForm
    {
        /// <summary>
        /// These three services are kept only for save, which sets the locale, refreshes location
        /// state and posts the change event.
        /// </summary>
        private IResourceManager resourceManager;
        private IEventManager eventManager;
        private LocationServices locationServices;

        /// <summary>
        /// Each drop-down holds IntChoice or StringChoice objects. save casts SelectedItem back to
        /// the type its helper produced, so a helper that changes its item type breaks save.
        /// </summary>
        private ComboBox pageZoom;
        private ComboBox textZoom;
        private ComboBox imageZoom;
        private ComboBox language;
        private ComboBox syncMethod;
        private ComboBox location;
        private ComboBox gpsAlwaysOn;

        public OptionsForm(Options options, IResourceManager resourceManager, IEventManager eventManager, IClientApplication clientApplication, LocationServices locationServices)
        {
            this.resourceManager = resourceManager;
            this.eventManager = eventManager;
            this.locationServices = locationServices;

            this.Text = resourceManager.loadString("OPTIONS_TITLE");
            this.Menu = new MainMenu();

            MenuItem ok = new MenuItem();
            ok.Text = resourceManager.loadString("MENU_OK");
            ok.Click += new EventHandler(this.OnClickOK);
            Menu.MenuItems.Add(ok);

            MenuItem cancel = new MenuItem();
            cancel.Text = resourceManager.loadString("MENU_CANCEL");
            cancel.Click += new EventHandler(this.OnClickCancel);
            Menu.MenuItems.Add(cancel);

            // One zoom list serves page, text and image, and each builder marks that option's
            // current zoom through selectedIndex.
            IntChoice[] zoomList = ZoomLevelHelper.buildZoomChoiceList(resourceManager);
            IntChoiceResponse r = ZoomLevelHelper.buildPageInitialZoomList(zoomList, resourceManager, options);
            pageZoom = addChoice("OPTIONS_PAGE_INITIAL_ZOOM", r.choices, r.selectedIndex);
            r = ZoomLevelHelper.buildTextInitialZoomList(zoomList, resourceManager, options);
            textZoom = addChoice("OPTIONS_TEXT_INITIAL_ZOOM", r.choices, r.selectedIndex);
            r = ZoomLevelHelper.buildImageInitialZoomList(zoomList, resourceManager, options);
            imageZoom = addChoice("OPTIONS_IMAGE_INITIAL_ZOOM", r.choices, r.selectedIndex);

            StringChoiceResponse s = LanguageHelper.getLanguageChoices(resourceManager, options);
            language = addChoice("GEEKOPTIONS_LANGUAGE", s.choices, s.selectedIndex);
            s = PreferredSyncHelper.getPreferredSyncChoices(resourceManager, options, clientApplication);
            // The sync method follows from the options; the choice only shows it.
            syncMethod = addChoice("GEEKOPTIONS_PREFERRED_SYNC_METHOD", s.choices, s.selectedIndex);
            // The sync choice is disabled, and save never reads it back.
            syncMethod.Enabled = false;

            // The location choices and their current selection come from the location services
            // rather than from the options.
            r = locationServices.getLocationChoices(resourceManager);
            location = addChoice("OPTIONS_LOCATION", r.choices, r.selectedIndex);
            r = locationServices.getGPSAlwaysOnChoices(resourceManager);
            gpsAlwaysOn = addChoice("OPTIONS_GPS_ALWAY_ON", r.choices, r.selectedIndex);
        }

        private ComboBox addChoice(string labelID, object[] choices, int selectedIndex)
        {
            Label label = new Label();
            label.Text = resourceManager.loadString(labelID);
            Add(label);

            ComboBox field = new ComboBox();
            // DropDownList forbids free text, so SelectedItem is always one of the choices or
            // null.
            field.DropDownStyle = ComboBoxStyle.DropDownList;
            field.Items.AddRange(choices);
            // An index outside the choices, such as -1 or choices.Length, leaves nothing selected,
            // and save then leaves that option unchanged.
            if (selectedIndex >= 0 && selectedIndex < choices.Length)
                field.SelectedIndex = selectedIndex;
            Add(field);
            return field;
        }

        /// <summary>
        /// Stores the chosen values in the options, saves them, applies the language and the
        /// location choice, and tells the listeners that the options changed.
        /// </summary>
        public void save(Options options)
        {
            // Each option is written only when its drop-down has a selection, so an empty
            // drop-down keeps the option's stored value.
            if (pageZoom.SelectedItem != null)
                options.PageInitialZoom = ((IntChoice) pageZoom.SelectedItem).value_Renamed;
            if (textZoom.SelectedItem != null)
                options.TextInitialZoom = ((IntChoice) textZoom.SelectedItem).value_Renamed;
            if (imageZoom.SelectedItem != null)
                options.ImageInitialZoom = ((IntChoice) imageZoom.SelectedItem).value_Renamed;
            if (language.SelectedItem != null)
                options.ForceLocale = ((StringChoice) language.SelectedItem).value_Renamed;
            if (location.SelectedItem != null)
                options.UseLocation = ((IntChoice) location.SelectedItem).value_Renamed;
            if (gpsAlwaysOn.SelectedItem != null)
                options.GPSAlwaysOn = ((IntChoice) gpsAlwaysOn.SelectedItem).value_Renamed;

            // The options are persisted first. The locale and location state then come from the
            // options object, which may still hold earlier values if nothing was selected.
            options.save();
            resourceManager.Locale = options.ForceLocale;
            locationServices.refreshState(options.UseLocation);
            // Listeners receive the same options object as the event's data.
            eventManager.postEvent(new Event(this, IEvent_Fields.CODE_OPTIONS_CHANGED, options));
        }

        private void OnClickOK(Object sender, EventArgs args)
        {
            // OK only closes the form; nothing is stored until the caller calls save.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnClickCancel(Object sender, EventArgs args)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
