using System.Collections;

using com.prirevia.mobile.common;
using com.prirevia.mobile.client;


namespace com.prirevia.mobile.vm.render
{
	/// <summary>A stack of scene managers</summary>
	public class SceneManagerStack
	{
		
		// The stack of scenes
		private System.Collections.ArrayList stack;
		
		/// <summary>Create a scene manager stack</summary>
		/// 
		public SceneManagerStack()
		{
			this.stack = new ArrayList();
		}
		
		/// <summary>Push a Scene manager onto the stack based on the VMRenderer at the top of the stack
		/// </summary>
		/// <param name="options"> the VMOptions class to pass to the scene manager</param>
		/// <param name="render">The VMRender
		/// 
		/// </param>
		/// <returns> a Scene Manager
		/// </returns>
		public virtual SceneManager pushRender(VMOptions options, VMRender render, IResourceManager resourceManager, com.prirevia.mobile.client.IClientApplication clientApplication, IVMCache cache, MobileServiceProxy mobileServiceProxy)
		{
			// Locks on this instance, so all push, pop and peek calls on one stack are serialized.
			lock (this)
			{
				SceneManager sceneManager = new SceneManager(options, render, resourceManager, clientApplication, cache, mobileServiceProxy);
				this.stack.Add(sceneManager);
				// Pushing a new scene clears the new renders alert of the client application.
				clientApplication.untriggerNewRendersAlert();
				
				return sceneManager;
			}
		}
		
		/// <summary>Pop the top Renderer off the stack
		/// 
		/// </summary>
		/// <returns> Renderable
		/// </returns>
		public virtual SceneManager popRender()
		{
			SceneManager sceneManager;
			
			lock (this)
			{
				// An empty stack yields null instead of throwing.
				if (this.stack.Count == 0)
				{
					sceneManager = null;
				}
				else
				{
					sceneManager = (SceneManager) SupportClass.StackSupport.Pop(this.stack);
				}
			}
			return sceneManager;
		}
		
		/// <summary>Peek the top Scene manager
		/// 
		/// </summary>
		/// <returns> SceneManager
		/// </returns>
		public virtual SceneManager peek()
		{
			lock (this)
			{
				if (this.stack.Count != 0)
				{
					return (SceneManager) this.stack[this.stack.Count - 1];
				}
				return null;
			}
		}
		
		
		/// <summary>push a scene manager on the stack
		/// 
		/// </summary>
		/// <param name="manager">the manager to put on the stack</param>
		public virtual void  push(SceneManager manager)
		{
			lock (this)
			{
				this.stack.Add(manager);
			}
		}

        /// <summary>Free the resources of the stack. Cache must not be disposed here
        /// 
        /// </summary>
        public virtual void dispose()
        {
            // Only the top scene manager is popped and its render disposed; entries below it stay
            // on the stack.
            SceneManager sceneManager = popRender();
            if (sceneManager != null)
            {
                VMRender render = sceneManager.Render;
                if (render != null)
                {
                    // The cache passed to the scene manager is left alone here.
                    render.dispose();
                    render = null;
                }
            }
        }
	}
}
