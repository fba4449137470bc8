namespace EvlaLio
{
    /// <summary>
    /// An item that PickOneObjectInlistAt shows or hides instead of its GameObject.
    /// </summary>
    public interface IPickable
    {
        void SetActive(bool active);
    }
}
