namespace B2BAdmin50
{
    /// <summary>
    /// App-wide state of the signed-in user's working client, filled by LoginDisplay and
    /// SelectClient.
    /// </summary>
    public class LocalState
    {
        public string SelectedClientName { get; set; }
        public Guid? SelectedClientId { get; set; }
        public bool IsMaster { get; set; }
    }
}
