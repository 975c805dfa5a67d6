/*
 * Defines a three-value enum of hide choices: node, tree or none.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace MultiLanguageMarkup
{
    public enum HideOption { node, tree, none };

}
