/*
 * Carries the client picker's data. ClientModel describes one client, SelectClientCommand pairs a
 * user id with the chosen client id, and GetSelectedClientResponse returns the chosen client
 * beside a separate master client id.
 */
namespace B2BAdmin.ViewModels
{
    /// <summary>A client (tenant) the signed-in user may work for.</summary>
    public class ClientModel
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public byte[] Image { get; set; }
        public string ImageType { get; set; }
        public bool ConnectionString { get; set; }
    }

    public class SelectClientCommand
    {
        public Guid UserId { get; set; }
        public Guid ClientId { get; set; }
    }

    public class GetSelectedClientResponse
    {
        public ClientModel SelectedClient { get; set; }
        public Guid MasterClientId { get; set; }
    }
}
