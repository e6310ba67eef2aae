/*
 * Loads plugins from every DLL in a folder, skipping file names that contain a space. Each file is
 * first checked in a temporary AppDomain for a type implementing Core.IPlugin. Only if one is
 * found is the assembly loaded into the current domain. There the plugin is created, registered
 * with the factories in a fixed order, and its icons are collected. Icons from all files are
 * merged, and the first key wins. A missing folder is logged and ends loading with
 * TerminateApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Core;
using Core.Commands;
using Core.Common;
using Core.Events;
using Core.Exceptions;
using Core.Logger;
using Localization;
using System.Linq;

namespace Engine.PluginLoader
{
  public static class PluginLoader
  {
    public static Dictionary<string, Image> LoadPluginsFromFolder(string path, IDevFactory devFactory, IEventParserFactory parserFactory)
    {
      var logger = ApplicationManager.Instance.GetLogger();
      var icons = new Dictionary<string, Image>();

      logger.Log("LoadPluginsFromFolder: " + path);
      var directoryInfo = new DirectoryInfo(path);
      if (directoryInfo.Exists)
      {
        foreach (var fileInfo in directoryInfo.GetFiles("*.dll"))
        {
          if (fileInfo.Name.Contains(" "))
            continue;

          logger.Log("Plugin: " + fileInfo.FullName);
          var toolstripIcoms = LoadPlugin(fileInfo.FullName, devFactory, parserFactory);
          foreach (var kvp in toolstripIcoms)
          {
            // A key already supplied by an earlier file is kept, and the later icon is ignored
            // without logging.
            if (icons.ContainsKey(kvp.Key))
            {
              continue;
            }

            icons.Add(kvp.Key, kvp.Value);
          }
        }
      }
      else
      {
        const bool result = true;
        logger.Error(LocString.KeyToString("RcsLogic_message_assembly_folder_null"), result, path);
        throw new TerminateApplicationException();
      }

      logger.Log("/LoadPluginsFromFolder");
      return icons;
    }

    public static Dictionary<string, Image> LoadPlugin(string fileName, IDevFactory devFactory, IEventParserFactory parserFactory)
    {
      Exception pluginCheckerException = null;
      var icons = new Dictionary<string, Image>();
      // PluginChecker is serializable, so a copy runs inside the new domain. It reports back
      // through that domain's "result" data slot.
      PluginChecker pluginChecker = new PluginChecker(fileName);

      // the checker domain resolves Core/Engine beside Engine.dll, whatever process hosts the program
      var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(PluginChecker).Assembly.Location) };
      var appDomain = AppDomain.CreateDomain(fileName, null, setup);
      bool isPlugin = false;

      try
      {
        appDomain.DoCallBack(pluginChecker.Check);
        // If the check throws, for example because the file is not a loadable assembly, the error
        // is logged and isPlugin stays false, so the file is skipped.
        isPlugin = bool.Parse(appDomain.GetData("result").ToString());
      }
      catch (Exception exception)
      {
        pluginCheckerException = exception;
         var logger = ApplicationManager.Instance.GetLogger();
        logger.Error("PluginLoader.LoadPlugin [Proxy Class] " + fileName, pluginCheckerException);
      }

      Type pluginType = null;

      if (isPlugin)
      {
          // LoadFile loads into the current domain; unloading the checker domain later does not
          // unload it.
          Assembly assembly = Assembly.LoadFile(fileName);
          var logger = ApplicationManager.Instance.GetLogger();
          foreach (Module module in assembly.GetModules())
          {
              foreach (Type type in module.GetTypes())
              {
                  if (type.GetInterface("Core.IPlugin") != null)
                  {
                      pluginType = type;
                      // This break leaves only the type loop, so the first matching type in each
                      // module is used.
                      break;
                  }
              }

              if (pluginType != null)
              {
                  IPlugin plugin;
                  try
                  {
                      // GetConstructor finds only a public parameterless constructor; if there is
                      // none, it returns null and the call throws into the catch below.
                      plugin = (IPlugin)pluginType.GetConstructor(new Type[0]).Invoke(new object[0]);

                      // Registration order is infos, visualisers, programmers, commands, tree
                      // nodes, then event parser; Initialize and Dispose follow after the icons
                      // are read.
                      plugin.RegInfos(devFactory);
                      plugin.RegVisualisers(devFactory);
                      plugin.RegProgrammers(devFactory);
                      RegisterCommands(plugin, devFactory);
                      plugin.RegTreeNodesForInfo(devFactory);
                      plugin.RegEventParser(parserFactory);
                      var newdict = IconsLoader.Load(assembly);
                      foreach (var kvp in newdict)
                      {
                          if (icons.ContainsKey(kvp.Key))
                          {
                              Core.Logger.LoggerSingleton.Instance.Logger.Error("PluginLoader.LoadPlugin: Duplicate icon found: {0}", kvp.Key);
                          }
                          else
                          {
                              icons.Add(kvp.Key, kvp.Value);
                          }
                      }
                      plugin.Initialize();

                      ((IDisposable)plugin).Dispose();
                      logger.Info("PluginLoader.LoadPlugin Completed: {0}", fileName); 

                  }
                  catch (Exception e)
                  {
                      logger.Error("PluginLoader.LoadPlugin Failed: " + fileName, e);
                      // A failed module moves the search to the next module; the break below stops
                      // after the first module whose plugin completes.
                      continue;
                  }

                  break; //после того как найдем наши типы в типах, выходим из главного цикла
              }
          }
      }

      // The checker domain is unloaded whether or not the file turned out to be a plugin.
      AppDomain.Unload(appDomain);

      return icons;
    }

    private static void RegisterCommands(IPlugin plugin, IDevFactory factory)
    {
        var applicationType = ApplicationManager.Instance.ApplicationType;

            // The plugin receives the current application type along with the factory when
            // registering its commands.
            plugin.RegCommands(factory, applicationType);
      }
  }

  [Serializable]
  public class PluginChecker
  {
    private readonly string fileName;

    public PluginChecker(string fileName)
    {
      this.fileName = fileName;
    }

    /// <summary>
    /// Runs inside the checker domain. It sets the result to true at the first type implementing
    /// Core.IPlugin, and to false if no module has one.
    /// </summary>
    public void Check()
    {
      var assembly = Assembly.LoadFile(fileName);

      foreach (var module in assembly.GetModules())
      {
        foreach (var type in module.GetTypes())
        {
          if (type.GetInterface("Core.IPlugin") != null)
          {
            AppDomain.CurrentDomain.SetData("result", true);
            return;
          }
        }
      }

      AppDomain.CurrentDomain.SetData("result", false);
    }
  }
}
