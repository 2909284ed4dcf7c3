/*
 * Tests the undo and redo stack with two fake items: one logs its undo and redo to a shared list,
 * and the other enqueues a fresh item whenever it runs, as a property change handler would. The
 * tests check the order of undo and redo, the CanUndo and CanRedo flags, that enqueueing drops the
 * redo history, that items enqueued during undo or redo go unrecorded, and that a merging newest
 * item absorbs the next one.
 */
using System.Collections.Generic;
using Galvolio.Controls.Editors.UndoRedo;
using Xunit;

namespace Galvolio.Tests
{
    public class CommandStackTests
    {
        /// <summary>
        /// Writes its undo and redo to a shared log; merges a newer item when told to.
        /// </summary>
        private class LoggedItem : CommandItem
        {
            private readonly string m_name;
            private readonly List<string> m_log;
            private readonly bool m_merges;

            public LoggedItem(CommandStack commandStack, string name, List<string> log, bool merges = false)
                : base(commandStack)
            {
                m_name = name;
                m_log = log;
                m_merges = merges;
            }

            public override void Undo()
            {
                m_log.Add("undo " + m_name);
            }

            public override void Redo()
            {
                m_log.Add("redo " + m_name);
            }

            /// <summary>
            /// Returning true tells the stack that the new item was folded into this one, so only
            /// this one stays on the undo list.
            /// </summary>
            public override bool Merge(CommandItem newitem)
            {
                return m_merges;
            }
        }

        /// <summary>
        /// Undo and redo set a canvas property, whose change handler enqueues an item, as a fill
        /// change does.
        /// </summary>
        private class SettingItem : CommandItem
        {
            private readonly List<string> m_log;

            public SettingItem(CommandStack commandStack, List<string> log)
                : base(commandStack)
            {
                m_log = log;
            }

            /// <summary>
            /// Enqueueing from inside Undo and Redo makes the stack meet an item while it is
            /// already undoing or redoing; the test expects it to be ignored.
            /// </summary>
            public override void Undo()
            {
                m_commandStack.Enqueue(new LoggedItem(m_commandStack, "set", m_log));
            }

            public override void Redo()
            {
                m_commandStack.Enqueue(new LoggedItem(m_commandStack, "set", m_log));
            }

            public override bool Merge(CommandItem newitem)
            {
                return false;
            }
        }

        [Fact]
        public void UndoAndRedo_RunTheNewestItemFirst()
        {
            CommandStack stack = new CommandStack();
            List<string> log = new List<string>();
            stack.Enqueue(new LoggedItem(stack, "a", log));
            stack.Enqueue(new LoggedItem(stack, "b", log));

            stack.Undo();
            stack.Undo();
            stack.Redo();

            // Trace: b is undone, then a; Redo restores a, the most recently undone item. That
            // leaves a to undo and b to redo, so both flags are true.
            Assert.Equal(new[] { "undo b", "undo a", "redo a" }, log);
            Assert.True(stack.CanUndo);
            Assert.True(stack.CanRedo);
        }

        [Fact]
        public void CanUndoAndCanRedo_FollowTheLists()
        {
            CommandStack stack = new CommandStack();
            List<string> log = new List<string>();
            Assert.False(stack.CanUndo);
            Assert.False(stack.CanRedo);

            stack.Enqueue(new LoggedItem(stack, "a", log));
            Assert.True(stack.CanUndo);
            Assert.False(stack.CanRedo);

            stack.Undo();
            Assert.False(stack.CanUndo);
            Assert.True(stack.CanRedo);
        }

        [Fact]
        public void Enqueue_ClearsRedo()
        {
            CommandStack stack = new CommandStack();
            List<string> log = new List<string>();
            stack.Enqueue(new LoggedItem(stack, "a", log));
            stack.Undo();

            // A new item after an undo starts a new history, so the undone a can no longer be
            // redone.
            stack.Enqueue(new LoggedItem(stack, "b", log));

            Assert.False(stack.CanRedo);
        }

        [Fact]
        public void UndoAndRedo_DoNotRecordTheChangesTheyMake()
        {
            CommandStack stack = new CommandStack();
            List<string> log = new List<string>();
            stack.Enqueue(new LoggedItem(stack, "a", log));
            stack.Enqueue(new SettingItem(stack, log));

            // Undoing the setting item enqueues a "set" item, yet redo stays available, so that
            // enqueue neither cleared the redo list nor was recorded.
            stack.Undo();
            Assert.True(stack.CanRedo);
            stack.Undo();
            stack.Redo();
            stack.Redo();

            // Had a "set" item been recorded, the second Undo would have logged "undo set" instead
            // of "undo a".
            Assert.Equal(new[] { "undo a", "redo a" }, log);
            Assert.False(stack.CanRedo);
        }

        [Fact]
        public void Enqueue_KeepsOneItemWhenTheNewestMerges()
        {
            CommandStack stack = new CommandStack();
            List<string> log = new List<string>();
            // Because a merges, b is taken into it, so one Undo logs only a and empties the undo
            // list.
            stack.Enqueue(new LoggedItem(stack, "a", log, merges: true));
            stack.Enqueue(new LoggedItem(stack, "b", log));

            stack.Undo();

            Assert.Equal(new[] { "undo a" }, log);
            Assert.False(stack.CanUndo);
        }
    }
}
