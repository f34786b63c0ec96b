using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.Models
{
    /// <summary>A task of the project management module.</summary>
    public class WtTask
    {
        [Key]
        public Guid uid { get; set; }
        public string subject { get; set; }
        public DateTime post_date { get; set; }
        public DateTime limit_date { get; set; }
        /// <summary>1 is done, 9 is cancelled.</summary>
        public int work_state { get; set; }
        public Guid? client_uid { get; set; }
        public Client Client { get; set; }
        public List<TaskSection> TaskSections { get; set; }
        public List<TaskAssignedUser> TaskAssignedUsers { get; set; }
    }

    /// <summary>A text section of a task.</summary>
    public class TaskSection
    {
        public string text { get; set; }
    }

    /// <summary>A user a task is assigned to.</summary>
    public class TaskAssignedUser
    {
        public Guid? user_uid { get; set; }
    }
}
