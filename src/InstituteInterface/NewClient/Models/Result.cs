/*
 * Generic wrappers exposing a payload as Value: a list, or a single item.
 */
using System.Collections.Generic;

namespace InstituteInterface.NewClient.Models
{
    public class ResultSet<T>
    {
        public List<T> Value { get; set; }
    }

    public class ResultSingle<T>
    {
        public T Value { get; set; }
    }
}
