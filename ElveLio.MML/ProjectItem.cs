/*
 * Builds the project tree. Static factories create the root, folder and unit items, and a
 * recursive walk collects the Units or their names in depth-first order. ProjectItem keeps a child
 * list that is created on the first AddChild. RootItem takes its name from its owning Project, and
 * FolderItem only sets its name.
 */
using System;
using System.Collections.Generic;

namespace ElveLio.MML
{
    public static class ProjectItems
    {
        public static IProjectItem CreateRoot(Project owner)
        {
            return new RootItem(owner);
        }
        public static IProjectItem CreateFolder(string name)
        {
            return new FolderItem(name);
        }
        public static IProjectItem CreateUnit(string name, string text)
        {
            return new Unit(name, text);
        }

        private delegate T GetValue<T>(IProjectItem item);
        /// <summary>
        /// Walks the tree depth-first. The starting item is included when it is a Unit, and Unit
        /// children are collected without descending into them, while every other item is scanned
        /// recursively.
        /// </summary>
        private static T[] GetValues<T>(IProjectItem item, GetValue<T> get)
        {
            var values = new List<T>();

            void scan(IProjectItem parent)
            {
                foreach (IProjectItem c in parent.GetChildren())
                {
                    if (c is Unit)
                    {
                        values.Add(get(c));
                    }
                    else
                    {
                        scan(c);
                    }
                }
            }
            if (item is Unit)
            {
                values.Add(get(item));
            }
            scan(item);
            return values.ToArray();
        }

        public static string[] GetUnitNames(IProjectItem item)
        {
            return GetValues(item, (IProjectItem i) =>
            {
                return i.Name;
            });
        }

        public static Unit[] GetUnits(IProjectItem item)
        {
            return GetValues(item, (IProjectItem i) =>
            {
                return i as Unit;
            });
        }
    }

    public class ProjectItem : IProjectItem
    {

        public virtual string Name { get; set; }

        /// <summary>
        /// AddChild throws when this is false; subclasses can override it to forbid children.
        /// </summary>
        public virtual bool CanCreateChild
        {
            get { return true; }
        }

        public virtual IUnitDocument Document
        {
            get { return null; }
        }

        protected List<IProjectItem> _children;

        public virtual void AddChild(IProjectItem item)
        {
            if (!this.CanCreateChild)
            {
                throw new Exception(item.GetType().Name + "に子アイテムは追加できません。");
            }
            // The child list is allocated lazily on the first add.
            this._children = this._children ?? new List<IProjectItem>();
            this._children.Add(item);
        }

        public void ClearChild()
        {
            if (this._children != null)
            {
                this._children.Clear();
            }
        }

        /// <summary>
        /// Returns the live internal list, so callers see later additions. Returns an empty array
        /// when nothing has been added.
        /// </summary>
        public IEnumerable<IProjectItem> GetChildren()
        {
            if (this._children == null)
            {
                return new IProjectItem[0];
            }
            else
            {
                return this._children;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public class RootItem : ProjectItem
    {
        /// <summary>
        /// The name mirrors the owner's Name, for example "&lt;New Project&gt;" before a save;
        /// assigning a name always throws.
        /// </summary>
        public override string Name
        {
            get
            {
                return this._owner.Name;
            }
            set
            {
                throw new Exception("RootItemの名前は直接変更できません。");
            }
        }

        private readonly Project _owner;
        internal RootItem(Project owner)
        {
            this._owner = owner;
        }
    }

    public class FolderItem : ProjectItem
    {
        internal FolderItem(string name)
        {
            this.Name = name;
        }
    }
}
