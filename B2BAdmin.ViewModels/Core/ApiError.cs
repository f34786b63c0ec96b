namespace B2BAdmin.ViewModels.Core
{
    /// <summary>The kinds of error the API reports; the client switches on them.</summary>
    public enum ApiErrorType
    {
        ServerException = 1,
        ClientException = 2,
        SqlError = 3,
        JsonError = 4,
        ItemExists = 120,
    }

    /// <summary>The error body the API answers a failed request with.</summary>
    public class ApiError
    {
        public ApiErrorType errorType { get; set; }
        public string message { get; set; }
    }
}
