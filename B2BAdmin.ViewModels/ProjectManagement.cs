using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    /// <summary>A task as created or edited in the task list.</summary>
    public class PMNewTask
    {
        public Guid? Uid { get; set; }
        [Required]
        public string TaskName { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public Guid? ClientUid { get; set; }
        public string ClientName { get; set; }
        public Guid? UserUid { get; set; }
    }

    /// <summary>The client and user the task list is filtered by.</summary>
    public class PMTaskFiltered
    {
        public Guid? ClientUid { get; set; }
        public Guid? UserUid { get; set; }
    }
}
