// Stands in for Aspose.Email.Calendar: Task and Appointment only as the code names them (the parameters of
// the filter in src/Wizard.EditionAndFilters.cs, which nothing calls): plain items with the fields that filter reads.
using System;

namespace Aspose.Email.Calendar
{
    public class Task
    {
        public string Subject { get; set; }

        public DateTime StartDate { get; set; }
    }

    public class Appointment
    {
        public string Summary { get; set; }

        public DateTime StartDate { get; set; }
    }
}
