/*
 * Holds an employee address as line, city and department. The constructor starts all three as
 * empty strings, so none of them is null.
 */
using Newtonsoft.Json;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollEmployeeAddress
    {
        public PayrollEmployeeAddress()
        {
            line = city = department = string.Empty;
        }

        [JsonProperty(PropertyName = "line")]
        public string line { get; set; }


        [JsonProperty(PropertyName = "city")]
        public string city { get; set; }


        [JsonProperty(PropertyName = "department")]
        public string department { get; set; }
    }
}
