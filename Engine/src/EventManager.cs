using System;

namespace Engine
{
  /// <summary>
  /// These members are public delegate fields rather than events, so assigning one from outside
  /// replaces every handler already attached.
  /// </summary>
  public class EventManager : IDisposable
  {

    #region Delegates
    public delegate void TabChange(int tabIndex);

    public delegate void ActivatePropertiesFormFunction();

    public delegate void SetManagmentCondition(object o);

    public delegate void ReDrawObject(object o);
    #endregion

    #region Events

    public TabChange ConfigurationTabChangeEvent;

    public ActivatePropertiesFormFunction ActivatePropertiesForm;

    public SetManagmentCondition SetManagmentConditionItem;

    public ReDrawObject ReDrawManagmentConditionItem;

    #endregion

    public Guid LastSelectedManagmentConditionItemOwner = Guid.Empty;

    #region Constructors
    public EventManager()
    {

    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    private bool isDisposed = false;

    /// <summary>
    /// Dispose  
    /// will release resources when program finishing application or implicit dispose function calling
    /// </summary>
    /// <param name="disposing">if parameter is true - application had implicitly reestrict his work</param>
    protected virtual void Dispose(bool disposing)
    {
      // The flag makes any later Dispose call do nothing.
      if (!this.isDisposed)
      {
        this.isDisposed = true;

        if (disposing)
        {
          //disposing of managed rtesurces  
          this.ConfigurationTabChangeEvent = null;

          this.ActivatePropertiesForm = null;

          this.SetManagmentConditionItem = null;

          this.ReDrawManagmentConditionItem = null;
        }
      }
    }

    #endregion
  }
}
