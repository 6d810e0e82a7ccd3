/*
 * Attaches a chosen set of event handlers to a control and to every control below it, and keeps
 * them attached as the tree changes. AddEvent records event and handler pairs, and Bind walks the
 * tree subscribing each pair on every control. Bind also hooks ControlAdded and ControlRemoved, so
 * controls added later are bound with their whole subtree and removed ones are unbound. Unbind
 * walks the tree the same way and removes everything again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Controls
{
    public sealed class EventBinder
    {
        private readonly Control control;
        /// <summary>
        /// Keyed by EventInfo, so each event can have only one handler; the same EventInfo is
        /// applied to every descendant, so the event must exist on each control type in the tree.
        /// </summary>
        private readonly Dictionary<EventInfo, Delegate> events;

        public EventBinder(Control control)
        {
            this.control = control;
            this.events = new Dictionary<EventInfo, Delegate>();
        }

        /// <summary>
        /// The event is looked up on the root control's type. An unknown name yields a null key and
        /// a repeated name a duplicate key, and Dictionary.Add throws in both cases. Pairs added
        /// after Bind reach only controls bound later.
        /// </summary>
        public void AddEvent(string eventName, Delegate handlerDelegate)
        {
            Type controlType = control.GetType();
            EventInfo eventInfo = controlType.GetEvent(eventName);

            events.Add(eventInfo, handlerDelegate);
        }

        public void Bind()
        {
            BindControlEvents(control);
        }

        public void Unbind()
        {
            UnbindControlEvents(control);
        }

        /// <summary>
        /// Each call subscribes again, so calling Bind twice without Unbind makes every handler run
        /// twice.
        /// </summary>
        private void BindControlEvents(Control ctrl)
        {
            // bind control added and removed events
            ctrl.ControlAdded += new ControlEventHandler(ControlAddedHandler);
            ctrl.ControlRemoved += new ControlEventHandler(ControlRemovedHandler);

            // bind delegate to control event
            foreach (KeyValuePair<EventInfo, Delegate> eventItem in events)
            {
                eventItem.Key.AddEventHandler(ctrl, eventItem.Value);
            }

            // recursion
            foreach (Control childCtrl in ctrl.Controls)
            {
                BindControlEvents(childCtrl);
            }
        }

        private void UnbindControlEvents(Control ctrl)
        {
            // unbind control added and removed events
            ctrl.ControlAdded -= new ControlEventHandler(ControlAddedHandler);
            ctrl.ControlRemoved -= new ControlEventHandler(ControlRemovedHandler);

            // unbind delegate from control event
            foreach (KeyValuePair<EventInfo, Delegate> eventItem in events)
            {
                eventItem.Key.RemoveEventHandler(ctrl, eventItem.Value);
            }

            // recursion
            foreach (Control childCtrl in ctrl.Controls)
            {
                UnbindControlEvents(childCtrl);
            }
        }

        /// <summary>
        /// Runs for controls added to any bound control, so the new subtree gets the same handlers.
        /// </summary>
        private void ControlAddedHandler(object sender, ControlEventArgs ea)
        {
            BindControlEvents(ea.Control);
        }

        private void ControlRemovedHandler(object sender, ControlEventArgs ea)
        {
            UnbindControlEvents(ea.Control);
        }
    }
}
