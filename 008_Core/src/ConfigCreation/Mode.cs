namespace Core.ConfigCreation
{
    public enum Mode { Loading, NormalWork }
}
