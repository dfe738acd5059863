namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The state of the adapter's initialization.
    /// </summary>
    public enum AdapterState
    {
        /// <summary>
        /// The adapter is not ready to service ad requests.
        /// </summary>
        NotReady = 0,
        
        /// <summary>
        /// The adapter is initialized and ready to service ad requests.
        /// </summary>
        Ready = 1
    }
}
