namespace AtsTestClient
{
    /// <summary>
    /// Steps of a check item; the items advance with eTestOrder += 1, so the order matters.
    /// </summary>
    enum EnumTestOrder
    {
        Start,
        Order1,
        Order2,
        Order3,
        Order4,
        Success,
        Fail
    }
}
