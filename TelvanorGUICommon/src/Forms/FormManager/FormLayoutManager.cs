/*
 * Keeps one serialized dock-panel layout per FormLayout value in memory and persists each one as a
 * Base64 user parameter named after the layout with a "_layout" suffix. The constructor loads at
 * once. Load reads the stored parameters and falls back to SetDefault, which reads a seven-line
 * Base64 file, for any layout that is missing or when the stored number is higher than the entry
 * assembly build. Callers read and write the bytes through Get and Set and call Save to persist
 * them. The SettingDefault flag reports that a layout was just restored from defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telvanor.Configuration;
using Core;
using Engine;

namespace Telvanor.GUI.Common.Forms.FormManager
{
    public class FormLayoutManager
    {
        /// <summary>
        /// Raw layout bytes for each layout. Get copies them out and Set stores a fresh array, so
        /// callers never share these arrays.
        /// </summary>
        readonly Dictionary<FormLayout, byte[]> m_layouts = new Dictionary<FormLayout, byte[]>();

        public FormLayoutManager(string defalutConfigFileName)
        {
            // Assigned before Load because both Load and SetDefault read this string.
            m_defalutConfigFileName = defalutConfigFileName;

            Load();
        }

        /// <summary>
        /// Writes every entry, not only changed ones. The first failure is logged and stops the
        /// remaining layouts from being written.
        /// </summary>
        public void Save()
        {
            try
            {
                foreach (var cfg in m_layouts)
                {
                    var ms = new MemoryStream();
                    ms.Write(m_layouts[cfg.Key], 0, m_layouts[cfg.Key].Length);
                    ms.Position = 0;

                    string data = Convert.ToBase64String(ms.ToArray());
                    // For example, the Monitoring entry becomes the parameter Monitoring_layout,
                    // the same name Load reads back.
                    string paramName = cfg.Key.ToString() + "_layout";
                    Configuration.Configuration.Instance.SetUserParameter(paramName, data);

                    ms.Close();
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.Instance.GetLogger().Error("Error was occured while saving form layout", ex);
            }
        }

        public void Load()
        {
            try
            {
                var enums = Enum.GetValues(typeof(FormLayout));

                // Можем загрузить только аналогичную сборку
                bool setDefaults = false;
                int xuser;
                // The same string that SetDefault opens as a file is used here as a parameter key.
                // A missing or non-numeric value leaves xuser at 0, so defaults are not forced.
                int.TryParse(Configuration.Configuration.Instance.GetParameter(m_defalutConfigFileName), out xuser);
                // Only a stored number strictly greater than the running build discards every
                // saved layout. An equal or lower value keeps them.
                if (xuser > AssemblyHelper.GetEntryAssemblyBuild())
                    setDefaults = true;

                // Cleared first, so a layout that neither loads nor gets a default stays absent,
                // and Get then throws KeyNotFoundException for it. An exception on any layout ends
                // the loop and leaves the later layouts unloaded.
                m_layouts.Clear();
                foreach (var layout in enums)
                {
                    string data = Configuration.Configuration.Instance.GetParameter(layout + "_layout");
                    // Each fallback to SetDefault rereads the whole defaults file, saves all
                    // entries loaded so far and sets SettingDefault.
                    if (!setDefaults && data != null)
                    {
                        var layoutData = Convert.FromBase64String(data);
                        m_layouts.Add((FormLayout)layout, layoutData);
                    }
                    else
                        SetDefault((FormLayout)layout);
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.Instance.GetLogger().Error("An error was occured while loading layout configuration", ex);
            }
        }

        /// <summary>
        /// Returns a new stream positioned at 0 over a copy of the bytes, and the caller owns it.
        /// An unknown layout throws KeyNotFoundException.
        /// </summary>
        public MemoryStream Get(FormLayout layout)
        {
            var ms = new MemoryStream();
            ms.Write(m_layouts[layout], 0, m_layouts[layout].Length);
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Stores a copy of the stream's whole buffer regardless of its Position. Nothing is
        /// persisted until Save is called.
        /// </summary>
        public void Set(FormLayout layout, MemoryStream ms)
        {
            if (!m_layouts.ContainsKey(layout))
                m_layouts.Add(layout, new byte[0]);
            m_layouts[layout] = null;
            m_layouts[layout] = ms.ToArray();
        }


        #region ِAllow to reset settings

        private readonly string m_defalutConfigFileName = String.Empty;
        /// <summary>
        /// Set only after a successful SetDefault. Cleared by the layout switch that consumes it.
        /// </summary>
        private bool m_settingDefault;


        /// <summary>
        /// Expects the defaults file to hold seven Base64 lines in this fixed order. A missing
        /// file, a short file (ReadLine returns null) or bad Base64 is logged and leaves both the
        /// stored layouts and the flag untouched. A requested layout outside the seven is also only
        /// logged.
        /// </summary>
        public void SetDefault(FormLayout configuration)
        {
            var newCfgs = new Dictionary<FormLayout, byte[]>();

            try
            {
                using (var fs = new FileStream(m_defalutConfigFileName, FileMode.Open, FileAccess.Read))
                {
                    using (var streamReader = new StreamReader(fs))
                    {
                        if (fs.CanRead)
                        {
                            var layout = streamReader.ReadLine();
                            var layoutData = Convert.FromBase64String(layout);
                            newCfgs.Add(FormLayout.None, layoutData);

                            layout = streamReader.ReadLine();
                            layoutData = Convert.FromBase64String(layout);
                            newCfgs.Add(FormLayout.Managment, layoutData);

                            layout = streamReader.ReadLine();
                            layoutData = Convert.FromBase64String(layout);
                            newCfgs.Add(FormLayout.Configuration, layoutData);

                            layout = streamReader.ReadLine();
                            layoutData = Convert.FromBase64String(layout);
                            newCfgs.Add(FormLayout.Monitoring, layoutData);

                            layout = streamReader.ReadLine();
                            layoutData = Convert.FromBase64String(layout);
                            newCfgs.Add(FormLayout.ConfigurationVertical, layoutData);

                            layout = streamReader.ReadLine();
                            layoutData = Convert.FromBase64String(layout);
                            newCfgs.Add(FormLayout.SchemasConfigurator, layoutData);

                            layout = streamReader.ReadLine();
                            layoutData = Convert.FromBase64String(layout);
                            newCfgs.Add(FormLayout.SchemasARM, layoutData);
                        }
                    }
                    fs.Close();
                }

                // All seven lines are decoded, but only the requested entry is replaced. Save then
                // persists every entry, so the default overwrites the user's stored layout
                // immediately.
                m_layouts[configuration] = newCfgs[configuration];
                Save();

                // Set only after Save returns, so the flag is never raised for a restore that
                // failed.
                m_settingDefault = true;
            }
            catch (Exception ex)
            {
                ApplicationManager.Instance.GetLogger().Error("An error was occured while loading layout configuration", ex);
            }
        }

        /// <summary>
        /// Lets the layout switch skip saving the on-screen arrangement over a layout that was just
        /// restored from defaults.
        /// </summary>
        public bool SettingDefault
        {
            get { return m_settingDefault; }
            set { m_settingDefault = value; }
        }
        #endregion
    }
}
