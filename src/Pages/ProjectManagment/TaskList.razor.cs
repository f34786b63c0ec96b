/*
 * Drives an authorized Blazor page that shows tasks in a grid inherited from BaseGridComponent,
 * filters them by work state, seller and client, and creates or edits tasks in a sidebar form.
 * Initialization sets the breadcrumb, builds ApiUrl, loads the seller and client lists with an
 * "Unassigned" entry at the head of each, builds the sort menu and refreshes the grid. The filter
 * handlers rewrite ApiUrl or GridQuery. EditTask fills the shared NewTask and opens the sidebar,
 * and Submit posts NewTask and then resets it through CloseSidebar. Every HTTP call builds its URL
 * from the BasePath configuration value.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.RichTextEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages.ProjectManagment
{
    [Authorize]
    public partial class TaskList : BaseGridComponent<WtTask>
    {
        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Form model shared by the new and edit flows; a null Uid marks a new task, and
        /// CloseSidebar replaces it with a fresh instance whose StartDate is the current time.
        /// </summary>
        public PMNewTask NewTask { get; set; } = new PMNewTask()
        {
            StartDate = DateTime.Now,
        };
        public PMTaskFiltered TaskFiltered { get; set; } = new PMTaskFiltered();
        public bool ShowNewTaskSidebar { get; set; }
        /// <summary>
        /// Makes the rich text editor lay its toolbar out over several rows.
        /// </summary>
        private Syncfusion.Blazor.RichTextEditor.ToolbarType Tooltype = Syncfusion.Blazor.RichTextEditor.ToolbarType.MultiRow;
        public List<User> SellerUsers { get; set; }
        private List<ClientBasicInfoModel> TasksClients { get; set; }
        /// <summary>
        /// Grid field that the Enter key search passes to SetSearch.
        /// </summary>
        private string SearchField { get; set; } = "Subject";
        public DateTime MinDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Eleven formatting and insert commands offered in the rich text editor toolbar.
        /// </summary>
        private List<ToolbarItemModel> Tools = new List<Syncfusion.Blazor.RichTextEditor.ToolbarItemModel>() {
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.Bold },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.Italic },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.Underline },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.StrikeThrough },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.FontName },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.FontSize },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.FontColor },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.BackgroundColor },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.Image },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.CreateTable },
            new Syncfusion.Blazor.RichTextEditor.ToolbarItemModel() { Command = Syncfusion.Blazor.RichTextEditor.ToolbarCommand.InsertCode }
        };

        /// <summary>
        /// Work state currently used by FilterTasks, or null when no state filter is set.
        /// </summary>
        public int? selFilter { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>{
                   new BreadcrumbPages{ Name =  Local["MENU_ITEM_ALLTASKS"], Uri = "/ProjectManagment/List" }
               });

            // Both filters are still null here, so the query string is built with empty values, as
            // in "CommercialistUid=&ClientUid=".
            ApiUrl = $"{Configuration["BasePath"]}api/ProjectManagment/Tasks?CommercialistUid={CommercialistUid}&ClientUid={ClientUid}";
            // These sentinels must exist before GetSellerUsers and GetTasksClients run, because
            // those methods insert them at index 0 of the loaded lists.
            unassignedUser = new User { uid = Guid.Empty, Name = Local["Unassigned"] };
            unassignedClient = new ClientBasicInfoModel { Uid = Guid.Empty, Name = Local["Unassigned"] };
            await FilterTasks();
            await GetSellerUsers();
            await GetTasksClients();
            await SetFilterMenu();
            await Grid.Refresh();
        }
        private async Task SetFilterMenu()
        {
            SortMenuList = new List<SortMenu>()
                {
                    new(){Name=Local["TaskList_Descending"], Direction= "desc", ID="Subject|Descending"},
                    new(){Name=Local["TaskList_Ascending"], Direction= "asc", ID="Subject|Ascending"}

                };
        }

        #region Filter
        /// <summary>
        /// Starts the search only for the main Enter key or the numpad Enter key, so ordinary
        /// typing never runs it.
        /// </summary>
        public void Enter(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                SetSearch(SearchField);
            }
        }

        #endregion
        #region New-Edit
        /// <summary>
        /// On a failed status the method returns early, so the sidebar stays open with the entered
        /// data. On success it closes and resets the form and then reloads the grid.
        /// </summary>
        public async Task Submit(EditContext editContext)
        {
            // Writes the outgoing task as JSON to the console.
            Console.WriteLine(JsonConvert.SerializeObject(NewTask));
            var response = await Http.PostAsJsonAsync<PMNewTask>($"{Configuration["BasePath"]}api/ProjectManagment/NewTask/", NewTask, tokenString);
            if (!response.IsSuccessStatusCode)
                return;
            await CloseSidebar();
            await Grid.Refresh();
        }

        private User unassignedUser;

        /// <summary>
        /// Puts the "Unassigned" entry ahead of the sellers returned by the report endpoint, so it
        /// is the first choice in the seller list.
        /// </summary>
        private async Task GetSellerUsers()
        {
            SellerUsers = await Http.GetFromJsonAsync<List<User>>($"{Configuration["BasePath"]}api/report/GetSellermans", tokenString);
            SellerUsers.Insert(0, unassignedUser);
        }
        private ClientBasicInfoModel unassignedClient;

        /// <summary>
        /// Does the same for clients, putting the "Unassigned" client at the head of the list.
        /// </summary>
        private async Task GetTasksClients()
        {
            TasksClients = await Http.GetFromJsonAsync<List<ClientBasicInfoModel>>($"{Configuration["BasePath"]}api/TasksClients", tokenString);
            TasksClients.Insert(0, unassignedClient);
        }
        private Guid? CommercialistUid;
        private Guid? ClientUid;


        private async Task DeleteTask(Guid TaskUid)
        {
            await Http.DeleteAsync($"{Configuration["BasePath"]}api/ProjectManagment/DeleteTask({TaskUid})", tokenString);
            await Grid.Refresh();
        }
        private async Task DoneTask(Guid TaskUid)
        {
            await Http.PostAsJsonAsync<String>($"{Configuration["BasePath"]}api/ProjectManagment/DoneTask({TaskUid})", "", tokenString);
        }
        /// <summary>
        /// Replaces only the seller parameter and keeps the current client; for example, a chosen
        /// seller with no client gives "CommercialistUid=&lt;uid&gt;&amp;ClientUid=".
        /// </summary>
        private async Task FilterByCommercialist(ChangeEventArgs<Guid?, User> args)
        {
            CommercialistUid = args.Value;
            ApiUrl = $"{Configuration["BasePath"]}api/ProjectManagment/Tasks?CommercialistUid={CommercialistUid}&ClientUid={ClientUid}";
        }
        /// <summary>
        /// Mirror of FilterByCommercialist: replaces only the client parameter and keeps the
        /// current seller.
        /// </summary>
        private async Task FilterByClient(ChangeEventArgs<Guid?, ClientBasicInfoModel> args)
        {
            ClientUid = args.Value;
            ApiUrl = $"{Configuration["BasePath"]}api/ProjectManagment/Tasks?CommercialistUid={CommercialistUid}&ClientUid={ClientUid}";
        }

        /// <summary>
        /// With a type, for example 2, selFilter becomes 2 and GridQuery matches rows where
        /// work_state equals 2, without ignoring case or accents. Without a type, GridQuery becomes
        /// an empty query and no state filter is applied.
        /// </summary>
        private async Task FilterTasks(short? type = null)
        {
            // The dropdown bindings, CommercialistUid, ClientUid and ApiUrl are all cleared here.
            TaskFiltered.UserUid = null;
            TaskFiltered.ClientUid = null;
            CommercialistUid = null;
            ClientUid = null;
            ApiUrl = $"{Configuration["BasePath"]}api/ProjectManagment/Tasks?CommercialistUid={CommercialistUid}&ClientUid={ClientUid}";
            selFilter = type;
            if (type.HasValue)
            {
                GridQuery = new Query().Where("work_state", "equal", type, false, false);
            }
            else
            {
                GridQuery = new Query();
            }
        }
        /// <summary>
        /// Copies the row into NewTask. The description comes only from the first task section, and
        /// the user is the first assigned user, or the default value when there is none. Setting
        /// Uid also stops CloseSidebar from removing the "Unassigned" seller.
        /// </summary>
        private async Task EditTask(WtTask Task)
        {
            NewTask.Uid = Task.uid;
            NewTask.TaskName = Task.subject;
            NewTask.StartDate = Task.post_date;
            NewTask.DueDate = Task.limit_date;
            NewTask.Description = Task.TaskSections.FirstOrDefault()?.text;
            NewTask.UserUid = Task.TaskAssignedUsers.Select(ex => ex.user_uid).FirstOrDefault();
            NewTask.ClientUid = Task.client_uid;
            // When there is no client, or its name is null, ClientName is set to an empty string.
            if (Task.Client != null)
                NewTask.ClientName = Task.Client.name ?? string.Empty;
            else
                NewTask.ClientName = string.Empty;
            ShowNewTaskSidebar = true;
            // The row template's handler belongs to a closure, not to this page, so the page does not re-render by itself.
            StateHasChanged();
        }
        /// <summary>
        /// Toggles the sidebar rather than forcing it closed, so calling it from Submit flips the
        /// open sidebar to closed. The "Unassigned" seller is removed from the list by reference
        /// only when the form held a new task.
        /// </summary>
        private async Task CloseSidebar()
        {
            if (!NewTask.Uid.HasValue)
                SellerUsers.Remove(unassignedUser);
            ShowNewTaskSidebar = !ShowNewTaskSidebar;
            NewTask = new PMNewTask { StartDate = DateTime.Now };
        }
        #endregion

        /// <summary>
        /// While only a start date is picked, MinDate becomes that start so the end date cannot
        /// fall before it. For example, a start on the 10th blocks earlier end dates. Once an end
        /// date is set, MinDate returns to the current time.
        /// </summary>
        public void RangeSelectHandler(RangePickerEventArgs<DateTime?> args)
        {
            if (!args.EndDate.HasValue)
                MinDate = args.StartDate.Value;
            else
                MinDate = DateTime.Now;
        }
    }
}
