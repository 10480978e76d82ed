/*
 * Describes a device installation for push registration: three values marked Required for
 * DataAnnotations validation, plus a tag list.
 */
namespace OBVELOR.Models.Notifications
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class DeviceInstallation
    {
        [Required]
        public string InstallationId { get; set; }

        [Required]
        public string Platform { get; set; }

        [Required]
        public string PushChannel { get; set; }

        /// <summary>
        /// The default is a fixed-size empty array, so calling Add on it throws
        /// NotSupportedException; assign a new list before adding tags.
        /// </summary>
        public IList<string> Tags { get; set; } = System.Array.Empty<string>();
    }
}
