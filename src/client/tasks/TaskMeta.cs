/*
 * Immutable record of a task's id, label and description. Equality and hashing use only the id and
 * label, so two instances that differ only in description count as equal and hash alike.
 */
using System;

namespace com.prirevia.mobile.client.tasks
{
    public sealed class TaskMeta
    {
        private readonly int id;

        private readonly string label;

        private readonly string description;

        public TaskMeta(int id, string label, string description)
        {
            this.id = id;
            this.label = label;
            this.description = description;
        }

        public int Id
        {
            get { return id; }
        }

        public string Label
        {
            get { return label; }
        }

        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Combines the id and label with the multiplier 31 and leaves out the description,
        /// matching Equals. Example: id 2 with a null label gives 31*1+2=33, then 31*33+0=1023.
        /// </summary>
        public override int GetHashCode()
        {
            int prime = 31;
            int result = 1;

            result = prime * result + id;
            result = prime * result + ((label == null) ? 0 : label.GetHashCode());

            return result;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            // Requires the exact same runtime type, so the later cast to TaskMeta cannot fail.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            TaskMeta other = (TaskMeta)obj;

            if (id != other.id)
            {
                return false;
            }

            // A null label matches only another null label, and a non-null label is compared by
            // value.
            if (label == null)
            {
                if (other.label != null)
                {
                    return false;
                }
            }
            else if (!label.Equals(other.label))
            {
                return false;
            }

            return true;
        }
    }
}
