// Stand-in for the engine runtime: a game object of a world, with its children, its components and
// its transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	public class GameObject : IRoutedEventNode
	{
		readonly List<GameObject> children = new List<GameObject>();
		readonly List<Component> components = new List<Component>();

		public GameObject(World world, string name)
		{
			World = world;
			Name = name;
		}

		public World World { get; private set; }

		public string Name { get; set; }

		public GameObject Parent { get; private set; }

		public bool Enabled { get; set; } = true;

		public bool IsDisposed { get; private set; }

		public Vector3 WorldPosition { get; set; }

		public Quaternion WorldRotation { get; set; } = Quaternion.Identity;

		public Vector3 Front => WorldRotation * Vector3.Front;

		public Vector3 Up => WorldRotation * Vector3.Up;

		public Vector3 Right => WorldRotation * Vector3.Right;

		public string Path => Parent == null ? Name : Parent.Path + "/" + Name;

		public IEnumerable<GameObject> Children => children;

		public IEnumerable<Component> Components => components;

		public IEnumerable<Component> AllComponents => components.Concat(children.SelectMany(c => c.AllComponents));

		public IEnumerable<Component> AllActiveComponents => Enabled ? components.Where(c => c.Enabled).Concat(children.SelectMany(c => c.AllActiveComponents)) : Enumerable.Empty<Component>();

		public GameObject AddGameObject(string name)
		{
			GameObject child = new GameObject(World, name);
			child.Parent = this;
			children.Add(child);
			return child;
		}

		public GameObject GetChildByName(string name) => children.FirstOrDefault(c => c.Name == name);

		public T AddComponent<T>() where T : Component, new() => (T)AddComponent(new T());

		public Component AddComponent(Type type) => AddComponent((Component)Activator.CreateInstance(type));

		public Component AddComponent(Component component)
		{
			component.GameObject = this;
			components.Add(component);
			component.Create();
			World.Created(component);
			return component;
		}

		public void RemoveComponent(Component component)
		{
			if (components.Remove(component))
				component.Stop();
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		public IEnumerable<T> GetComponents<T>() where T : class => components.OfType<T>();

		public void Destroy()
		{
			if (IsDisposed)
				return;
			IsDisposed = true;
			foreach (GameObject child in children.ToList())
				child.Destroy();
			foreach (Component component in components.ToList())
				RemoveComponent(component);
			Parent?.children.Remove(this);
		}
	}
}
