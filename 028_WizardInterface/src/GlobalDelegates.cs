/*
 * Declares six void delegate types, each taking a single string, int or bool argument, for use as
 * callbacks.
 */
using System;

namespace Wizard_Interface {
    public delegate void BestAdapter(String bestadapter);
    public delegate void backUpdateTree(int backNodeToUpdate);
    public delegate void buttons(bool whatToDo);
    public delegate void failUpdateTree(int nodeThatFailed);
    public delegate void updateControlsSafe(bool update);
    public delegate void updateTree(int nodeToUpdate);
}
