/*
 * Resolves the object whose public field or property a get-property block reads. The object can be
 * the value on the instance connection, or a named component on a game object. When nothing is
 * connected, a game object is found by InstanceName, or the script owner is used, and the
 * component is looked up on it by name. Either path leaves obj null when nothing fits, and only
 * then does the property lookup get skipped or an exception get thrown.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;

namespace Game.SequenceBlocks
{
	[SequenceBlock("Skill Get Property", Category = "Skills")]
	internal class SkillGetPropertyBlock : GetPropertyBlock
	{
		string componentInstanceName;
		/// <summary>
		/// Shows the block as "component.property [get]".
		/// </summary>
		public override string Text => componentInstanceName + "." + PropertyName.Value + " [get]";
		[Ixtarex.Sequences.BlockProperty]
		public string ComponentInstanceName { get => componentInstanceName; set { if (componentInstanceName != value) { componentInstanceName = value; OnInstanceNameChanged(); } } }


		protected override void ResolveProperty( IScriptContext context, bool throwException = true )
		{
			obj = null;

			if( InstanceConnection.Connected )
			{
				var value = InstanceConnection.GetValue( context );
				if( null != value )
				{
					// A connected value that already has the expected class type is used directly.
					// A GameObject value is searched for a component with the configured name.
					if( classType.IsAssignableFrom( value.GetType() ) )
					{
						obj = value;
					} else if( value is GameObject )
					{
						var gameObject = value as GameObject;
						// With an empty ComponentInstanceName no component is searched for, so a
						// GameObject input leaves obj null.
						var childComponent = string.IsNullOrEmpty( ComponentInstanceName ) == false ? gameObject.Components.FirstOrDefault( x => x.Name == ComponentInstanceName ) : null;
						if( null != childComponent && classType.IsAssignableFrom( childComponent.GetType() ) )
						{
							obj = childComponent;
						}
					}
				}
			} else
			{
				GameObject go = context.GetScriptOwner().GetGameObject();
				// Search order for the named object: FindObject from the owner, then a recursive
				// search of the owner's children, then a recursive search from the world root.
				if( !string.IsNullOrEmpty( this.InstanceName.Value ) )
				{
					var foundGo = go.FindObject( this.InstanceName.Value );
					if( null == foundGo )
						foundGo = go.GetChildByName( this.InstanceName.Value, true );
					if( null == foundGo )
						foundGo = go.World.Root.GetChildByName( this.InstanceName.Value, true );
					go = foundGo;
				}
				// Also covers a name that none of the three searches found, where go is null.
				var childComponent = string.IsNullOrEmpty( ComponentInstanceName ) == false && null != go ? go.Components.FirstOrDefault( x => x.Name == ComponentInstanceName ) : null;
				if( null != childComponent && classType.IsAssignableFrom( childComponent.GetType() ) )
				{
					obj = childComponent;
				}
			}

			// obj is cleared first, so a failed lookup leaves it null.
			if( null != obj )
			{
				// Only public instance members are matched.
				property = MoreReflection.GetFieldOrProperty( obj.GetType(), this.PropertyName.Value, BindingFlags.Public | BindingFlags.Instance );
				// With throwException false, a missing member leaves property null and no
				// exception is thrown.
				if( throwException && property == null )
				{
					throw new SequenceException( "Property " + ClassName.Value + "." + PropertyName.Value + ", instance \"" + ComponentInstanceName + "\", does not exist" );
				}
			}
			else if( throwException )
			{
				throw new SequenceException( "Object " + ClassName.Value + ", instance \"" + ComponentInstanceName + "\", does not exist" );
			}
		}

	}
}
