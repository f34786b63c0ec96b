/*
 * Shows and edits the comment thread for one client. Initialization builds the request URLs from
 * the component parameters and the BasePath setting, loads the comment types and then all comments
 * for ClientId. Replies, new comments and deletions are posted with the shared Http client and
 * tokenString. A successful post reloads the whole list, and a failed one only logs the status
 * code and leaves the list as it was. An unset type on a new comment falls back to the first
 * loaded type.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using B2BAdmin.ViewModels;
using B2BAdmin.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Security.Policy;
using Microsoft.AspNetCore.SignalR.Protocol;
using Newtonsoft.Json;

namespace B2BAdmin50.Components
{
    [Authorize]
    public partial class Communications : BaseComponent
    {
        [Parameter]
        public string ApiLastCommentsUrl { get; set; }    
        [Parameter]
        public string ApiAllCommentsUrl { get; set; }     
        [Parameter]
        public string ApiSendReplyUrl { get; set; }
        [Parameter]
        public bool WidgetMode { get; set; }

        private string AllCommentsUrl { get; set; }
        private string SendReplyUrl { get; set; }
        private string CommentTypesUrl { get; set; }  
        private string DeleteCommentUrl { get; set; }

        List<ClientCommentType> CommentTypes { get; set; }


        [Parameter]
        public Guid ClientId { set; get; }

        [Parameter]
        public int Count { get; set; }
        List<ClientCommentModel> comments = new List<ClientCommentModel>();
        CommentReplyModel NewComment = new CommentReplyModel();
    
        protected override async Task OnInitializedAsync()
            {
                await base.OnInitializedAsync();
                // Appends the client id and a fixed 10000 segment, e.g. base "api/comments" and
                // client g give "api/comments/g/10000".
                AllCommentsUrl = ApiAllCommentsUrl + "/" + ClientId.ToString()+"/10000";
                SendReplyUrl = ApiSendReplyUrl;
                // BasePath is joined with no separator, so it needs its own trailing slash.
                CommentTypesUrl = Configuration["BasePath"] + "api/GetCommentTypes";
                DeleteCommentUrl = Configuration["BasePath"] + "api/DeleteComment";





            // Types are fetched before comments; SendNewComment reads CommentTypes to choose a
            // default type.
            await GetCommentTypes();
                await LoadComments();


        }

        async Task GetCommentTypes()
        {
                          

            CommentTypes = await Http.GetFromJsonAsync<List < ClientCommentType >>( 
                CommentTypesUrl
                , tokenString);


        }
        
        async Task LoadComments()
        {

            comments = await Http.GetFromJsonAsync<List<B2BAdmin.ViewModels.ClientCommentModel>>(
               AllCommentsUrl
                ,tokenString);
        }

        async Task SendReply(ClientCommentModel newReply)
        {
          
            // Copies the snake_case fields of the comment being answered into the reply, taking
            // the text from its new_replay field; new Guid(UserId) throws a FormatException when
            // UserId is not a GUID string.
            CommentReplyModel reply = new CommentReplyModel()
            {
                ClientId = newReply.client_uid,
                CommentId = newReply.comment_uid,
                CommentTypeId = newReply.comment_type_uid,
                Message = newReply.new_replay,
                UserId = new Guid(UserId)
            };
            var response = await Http.PostAsJsonAsync( 
                SendReplyUrl

                ,reply
                , tokenString);
            // Returning here skips the reload, so the list keeps its current contents.
            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine("SendReply failed: " + response.StatusCode);
                return;
            }


            await LoadComments();
        }

        async Task DeleteComment(Guid CommentUid)
        {

            // The request body is the bare Guid serialized as JSON, not an object that wraps it.
            var response = await Http.PostAsJsonAsync(
                DeleteCommentUrl

                , CommentUid
                , tokenString);
            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine("DeleteComment failed: " + response.StatusCode);
                return;
            }

          
            await LoadComments();
        }

        async Task SendNewComment()
        {


            // Logs the model before the defaults below are applied.
            Console.WriteLine( JsonConvert.SerializeObject(NewComment));

            // With an empty type list the type stays Guid.Empty and is sent that way.
            if (NewComment.CommentTypeId == Guid.Empty && CommentTypes.Any())
            {
                NewComment.CommentTypeId = CommentTypes.FirstOrDefault().uid;
            }
            // New comments go to the same endpoint as replies; only the user and client are set
            // here.
            NewComment.UserId = new Guid(UserId);
            NewComment.ClientId = ClientId;
            var response = await Http.PostAsJsonAsync( 
                SendReplyUrl

                ,NewComment
                , tokenString);
            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine("SendNewComment failed: " + response.StatusCode);
                return;
            }


            // The model is reset only after success, so a failed send keeps the user's input for a
            // retry.
            NewComment = new CommentReplyModel();

            await LoadComments();
        }
    }
}
