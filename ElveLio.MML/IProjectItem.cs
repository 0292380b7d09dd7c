/*
 * A tree node of a project: a named item that may hold child items and exposes an IUnitDocument.
 */
using System.Collections.Generic;

namespace ElveLio.MML
{
    public interface IProjectItem
    {
        string Name { get; set; }

        IEnumerable<IProjectItem> GetChildren();

        void AddChild(IProjectItem item);

        void ClearChild();

        bool CanCreateChild { get; }

        IUnitDocument Document { get; }
    }
}
