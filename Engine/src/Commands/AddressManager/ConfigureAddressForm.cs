namespace Engine.Commands.AddressManager
{
  public partial class ConfigureAddressForm
  {
    /// <summary>
    /// Форма с текущим адресом устройства: домен, сегмент, позиция узла
    /// </summary>
    public ConfigureAddressForm(int domain, int segment, int cell)
    {
      // InitializeComponent must run first, because the setters below write into its text boxes. A
      // domain of 10 is shown as "0A".
      this.InitializeComponent();
      this.Domain = domain;
      this.Segment = segment;
      this.Cell = cell;
    }
  }
}
